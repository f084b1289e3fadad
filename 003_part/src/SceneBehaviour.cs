using System;
using UnityEngine;

/// <summary>
/// Base of the behaviours that live in a streamed scene. The Scene on the scene's root calls
/// OnSceneInit once after the scene has loaded, OnSceneEnter when the player enters the scene and
/// OnSceneExit when the player leaves it or dies in it. Entering turns the behaviour on; init and
/// exit leave it as it is, so a behaviour that should sleep outside its scene turns itself off.
/// The other virtual members are hooks that subclasses declare by the same names (death, contacts,
/// charge listening, push buttons, staff protection); here they do nothing.
/// </summary>
[Serializable]
public class SceneBehaviour : MonoBehaviour, ISceneBehaviour
{
	public virtual void OnSceneInit () {}

	public virtual void OnSceneEnter () {
		enabled = true;
	}

	public virtual void OnSceneExit () {}

	/// <summary>
	/// Many subclasses hide Awake with a plain one that never calls this, so nothing may depend on
	/// it.
	/// </summary>
	public virtual void Awake () {}

	public virtual void FixedUpdate () {}

	/// <summary>
	/// Local corners of the box, bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	public virtual Vector2[] verts {
		get { return MathOfPlanes.GetVertsFromBox(this); }
	}

	/// <summary>
	/// False: nothing died. The force flag is left to the subclasses.
	/// </summary>
	public virtual bool Die (CauseOfDeath cod, bool force) { return Die(cod); }
	public virtual bool Die (CauseOfDeath cod) { return false; }

	public virtual void OnChargeChange (Charge old_c, Charge new_c) {}
	public virtual void OnChargeReset (Charge c) {}
	public virtual void OnChargeableChange (bool chargeable) {}

	public virtual void OnPushButton () {}
	public virtual void OnProtected () {}

	public virtual void OnFrontContact () {}
	public virtual void OnCeilingContact () {}
	public virtual void OnGroundContact () {}
	public virtual void OnGroundContactLost () {}
	public virtual void OnAirborne () {}
	public virtual void OnUnfolding () {}
	public virtual void OnTurning () {}
}
