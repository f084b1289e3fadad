/*
 * Fades a rim sprite in and out and tints it by charge. It registers itself in Awake with the
 * Attractor on its parent object, so that parent must have one. The fades and the charge tint
 * share the alpha and localColor fields, so a change of charge keeps the current fade level and a
 * fade keeps the current tint.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SuitRim : MonoBehaviour, IAttractorListener {
	private exSprite sprite;
	private float currentVal;
	private float startTime;
	private float alpha;
	private Color localColor;
	private MeshRenderer localRenderer;
	
	public void Awake() {
		sprite = GetComponent<exSprite>();
		localColor = Color.white;
		localRenderer = GetComponent<MeshRenderer>();
		transform.parent.gameObject.GetComponent<Attractor>().AddListener(this);
	}
	
	public void Start() {
		sprite.enabled = false;
	}
	
	public void FadeIn() {
		StopAllCoroutines();
		StartCoroutine(FadeInOverTime());
	}
	
	/// <summary>
	/// Each fade stops the other first, and it starts from the current alpha, so switching mid-fade
	/// continues smoothly.
	/// </summary>
	public void FadeOut() {
		StopAllCoroutines();
		StartCoroutine(FadeOutOverTime());
	}
	
	private IEnumerator FadeInOverTime() {
		sprite.enabled = true;
		startTime = Time.time;
		var m = localRenderer.material;
		// Alpha eases toward the target by the factor 1 - 0.928^(130t). After 0.05 seconds the
		// exponent is 6.5, which is about 38% of the way. The loop ends once alpha passes 0.995.
		var prevAlpha = alpha;
		while(alpha < 0.995f) {
			alpha = Mathf.Lerp(prevAlpha, 1, 1 - Mathf.Pow(0.928f, (Time.time - startTime) * 130f));
			m.SetColor("_TintColor", new Color(localColor.r, localColor.g, localColor.b, alpha));
			yield return null;
		}
	}
	
	/// <summary>
	/// Fading out does not disable the sprite; it only lowers alpha to 0.005 or below.
	/// </summary>
	private IEnumerator FadeOutOverTime() {
		startTime = Time.time;
		var m = localRenderer.material;
		var prevAlpha = alpha;
		while(alpha > 0.005f) {
			alpha = Mathf.Lerp(prevAlpha, 0, 1 - Mathf.Pow(0.928f, (Time.time - startTime) * 130f));
			m.SetColor("_TintColor", new Color(localColor.r, localColor.g, localColor.b, alpha));
			yield return null;
		}
	}
	
	/// <summary>
	/// The tint is white for neutral or any other charge, and the current alpha is kept so a fade
	/// in progress is not disturbed.
	/// </summary>
	public void OnChargeChange(Charge old_c, Charge new_c) {
		var mat = localRenderer.material;
		if (new_c == Charge.Positive) {
			localColor = Color.red;
		} else if (new_c == Charge.Negative) {
			localColor = new Color(0.17f, 0.54f, 0.92f);	
		} else {
			localColor = Color.white;
		}
		mat.SetColor("_TintColor", new Color(localColor.r, localColor.g, localColor.b, alpha));
	}
	
	public void OnChargeReset(Charge c) {
		OnChargeChange(Charge.Neutral, c);
	}

	public void OnChargeableChange(bool chargeable) {

	}
}
