using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A button the player presses by stepping into its trigger. Pressing pushes the PB listeners on
/// this object and leaves the button used, held down. In Recharge mode it springs up again by
/// itself after rechargeTime; in Trig mode it stays down until something releases it. A hidden
/// button can't be seen or pressed; StartUnhide brings it back, released, after unhideTime.
/// Going down and springing up play the "PushDown" clip forward and back, when there is one.
/// </summary>
[Serializable]
public class SpringButton : PBTrigger
{
	public SpringButtonLimitMode limitMode;
	public float rechargeTime = 1f;
	public float unhideTime = 1f;

	bool used;
	bool hidden;

	public void OnTriggerEnter (Collider collider) {
		if (used || hidden || !collider.GetComponent<Player>()) return;
		SetUsed(true);
		PushButton();
		if (limitMode == SpringButtonLimitMode.Recharge) StartCoroutine(Recharge());
	}

	IEnumerator Recharge () {
		yield return new WaitForSeconds(rechargeTime);
		SetUsed(false);
	}

	public void SetUsed (bool used) {
		if (this.used == used) return;
		this.used = used;
		AnimationState state = animation ? animation["PushDown"] : null;
		if (state != null) {
			float time = animation.IsPlaying("PushDown") ? state.time : (used ? 0 : state.length);
			animation.Play("PushDown");
			state.speed = used ? 1 : -1;
			state.time = time;
		}
	}

	/// <summary>
	/// Shows the button again and lets it spring up, ready to be pressed.
	/// </summary>
	public void Release () {
		StopAllCoroutines();
		SetHidden(false);
		SetUsed(false);
	}

	public void Hide () {
		StopAllCoroutines();
		SetHidden(true);
	}

	public void StartUnhide () {
		StopAllCoroutines();
		StartCoroutine(Unhide());
	}

	IEnumerator Unhide () {
		yield return new WaitForSeconds(unhideTime);
		Release();
	}

	void SetHidden (bool hidden) {
		this.hidden = hidden;
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			r.enabled = !hidden;
	}
}
