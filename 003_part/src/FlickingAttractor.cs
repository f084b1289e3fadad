using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class FlickingAttractor : BasicAttractor {
	public List<float> sequence = new List<float>(new float[] {
		0.5f
	}); // seconds to wait between turn on / turn off
	public float turningTime = 0.05f; // seconds not to get on (not to be repelled) while turning

	private MagneticBuffer magneticBuffer;
	private bool on = false;
	private float effect = 0; // the effect it has right now

	private float attractorStrength;
	private bool standardState;
	private float standardEffect;
	
	/// <summary>
	/// Toggles the on flag after each wait in sequence and loops forever; an odd-length sequence
	/// swaps which state each entry applies to on every pass.
	/// </summary>
	public IEnumerator run() {
		for (;;) {
			foreach (float s in sequence) {
				yield return new WaitForSeconds(s);
				on = !on;
			}
		}
	}
	
	#region unity_handlers
	public override void Awake() {
		base.Awake();
		magneticBuffer = GetComponent<MagneticBuffer>();
	}
	
	public void Start() {
		attractorStrength = attractor.strength;
		standardState = on;
		standardEffect = effect;
	}
	
	public void OnEnable() {
		// Disabling leaves the loop running, so the one from before is stopped first.
		StopCoroutine("run");
		StartCoroutine("run");
	}
	
	public void Update() {
		// Ramps effect toward its target at 1/turningTime per second, e.g. 0.05 s covers 0 to 1 in
		// about three frames at 60 fps.
		if(effect < 1 && on) newEffect(Mathf.Min(1, effect + Time.deltaTime / turningTime));
		else if(0 < effect && !on) newEffect(Mathf.Max(0, effect - Time.deltaTime / turningTime));
	}
	#endregion
	
	#region methods
	/// <summary>
	/// Scales strength from the value captured in Start, so repeated calls never compound.
	/// </summary>
	public void newEffect(float s) {
		effect = s;
		magneticBuffer.SetMalfunctionFactor(s);
		attractor.strength = s * attractorStrength;
	}
	#endregion
	
	#region overrides
	public override void OnSceneEnter() {
		base.OnSceneEnter();
		on = standardState;
		effect = standardEffect;
	}
	#endregion
}
