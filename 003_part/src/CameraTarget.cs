using System;
using UnityEngine;

/// <summary>
/// Something the camera can follow. It maps the point the camera tracks to where the camera should
/// be; this plain one leaves the point as it is.
/// </summary>
[Serializable]
public class CameraTarget : MonoBehaviour
{
	public virtual void Initialize () {}

	public virtual Vector3 CalculatePoint (Vector3 target) {
		return target;
	}
}
