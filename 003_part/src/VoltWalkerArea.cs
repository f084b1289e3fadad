/*
 * Forwards every object entering this child trigger to the parent VoltWalker's Target.
 */
using UnityEngine;

[System.Serializable]
public class VoltWalkerArea : MonoBehaviour {

	VoltWalker vv;

	public void Awake() {
		vv = transform.parent.GetComponent<VoltWalker>();
	}

	public void OnTriggerEnter(Collider collider) {
		vv.Target(collider.gameObject);		
	}

}
