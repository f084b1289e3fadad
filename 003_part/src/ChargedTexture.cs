/*
 * Shows an object's charge by swapping its renderer material, listening to the nearest Attractor
 * on this object or its ancestors.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class ChargedTexture : MonoBehaviour, IAttractorListener {
	public Material positiveMaterial;
	public Material neutralMaterial;
	public Material negativeMaterial;

	public void OnChargeChange(Charge old_c, Charge new_c) {
		charge = new_c;
		return;
	}

	public void OnChargeReset(Charge c) {
		charge = c;
		return;
	}

	public void OnChargeableChange(bool chargeable) {
		return;
	}

	/// <summary>
	/// Write-only; any value other than Positive or Neutral selects negativeMaterial.
	/// </summary>
	public Charge charge {
		set {
			if (value == Charge.Positive)
				renderer.material = positiveMaterial;
			else if (value == Charge.Neutral)
				renderer.material = neutralMaterial;
			else
				renderer.material = negativeMaterial;
		}
	}

	public void Awake() {
		AttachToSomeParent(transform);
	}

	/// <summary>
	/// The search starts at t itself and stops at the first Attractor; with none up the hierarchy,
	/// nothing is registered and the material never changes.
	/// </summary>
	public void AttachToSomeParent(Transform t) {
		while (t) {
			Attractor attractor = t.GetComponent<Attractor>();
			if (attractor) {
				attractor.AddListener(this);
				break;
			}
			t = t.parent;
		}
	}
}
