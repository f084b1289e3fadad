using UnityEngine;
using System;

/// <summary>
/// The dark around the fight: a surface whose material alpha fades from clear to black over
/// fadeInSeconds when the fight starts, and is clear again at once when the fight is reset.
/// </summary>
[Serializable]
public class OrbBlackout : MonoBehaviour {
	/// <summary>
	/// The most recently woken blackout.
	/// </summary>
	[NonSerialized]
	public static OrbBlackout instance;

	public float fadeInSeconds = 2f;

	private Material currentMat;
	private float currentAlpha;
	private bool fade;

	public void Awake() {
		instance = this;
		currentMat = renderer.material;
		SetAlpha(0);
	}

	public void StartFight() {
		currentAlpha = 0;
		fade = true;
	}

	public void ResetFight() {
		fade = false;
		currentAlpha = 0;
		SetAlpha(0);
	}

	public void Update() {
		if (fade) {
			currentAlpha = Mathf.Min(currentAlpha + Time.deltaTime / fadeInSeconds, 1f);
			SetAlpha(currentAlpha);
			if (currentAlpha >= 1) fade = false;
		}
	}

	public void SetAlpha(float alpha) {
		Color c = currentMat.color;
		c.a = alpha;
		currentMat.color = c;
	}
}
