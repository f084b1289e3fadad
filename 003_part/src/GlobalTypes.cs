/*
 * Declares the callback interfaces that components implement to receive contact, push-button,
 * input, rain, death, scene lifecycle, animation area, random animation and staff protection
 * events.
 */
using UnityEngine;

public interface IContactAware {
    void OnCeilingContact();
    void OnFrontContact();
    void OnGroundContact();
    void OnGroundContactLost();
}

public interface IPBListener {
    void OnPushButton();
}

/// <summary>
/// Charge and suit-charge buttons get separate down and up calls, each passed the Charge involved.
/// Suit, suit cancel and blink are single calls.
/// </summary>
public interface IPlayerInputResponder {
    void OnChargeButtonDown(Charge c);
    void OnChargeButtonUp(Charge c);
    void OnSuitChargeButtonDown(Charge c);
    void OnSuitChargeButtonUp(Charge c);
    void OnSuitButton();
    void OnSuitCancel();
    void OnBlinkButton();
}

public interface IRainAware {
    void SetRainyGraphical(bool rainy);
    void SetRainyAudible(bool rainy);
}

/// <summary>
/// Both Die overloads return a bool, so implementers report a result to the caller.
/// </summary>
public interface IVulnerable {
    bool Die(CauseOfDeath cod, bool force);
    bool Die(CauseOfDeath cod);
}

public interface ISceneBehaviour {
    void OnSceneInit();
    void OnSceneEnter();
    void OnSceneExit();
}

public interface IAnimationAreaListener {
    void StartAnimation();
    void ForwardAnimation();
    void BackwardAnimation();
    void EndAnimation();
    void EndBackwardAnimation();
}

public interface IRandomPlayAnimationListener {
    void OnAnimationPlayed();
}

public interface IStaffProtected {
    void OnProtected();
}
