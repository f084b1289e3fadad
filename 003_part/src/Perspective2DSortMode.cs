/*
 * Sets this object's camera to sort transparent objects orthographically, also in edit mode.
 */
using System;
using UnityEngine;
[Serializable]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]

public class Perspective2DSortMode : MonoBehaviour {

	public void Awake() {
		camera.transparencySortMode = TransparencySortMode.Orthographic;
	}
}
