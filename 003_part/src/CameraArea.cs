/*
 * Draws a translucent yellow box gizmo over this object's box area in the editor, caching its
 * world center and scaled size and recomputing them only when the transform's matrix changes.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(BoxCollider))]
[Serializable]
public class CameraArea : MonoBehaviour
{
	[NonSerialized]
	private Transform _localTransform;
	
	public Transform localTransform {
		get {
			if(!_localTransform)
				_localTransform = transform;
			return _localTransform;
		}
	}
	
	[NonSerialized]
	private Matrix4x4 appliedMat4x4;
	
	[NonSerialized]
	private Vector2 dimensions;
	
	[NonSerialized]
	private Vector3 center;

	public void OnDrawGizmos()
	{
		// The cached matrix starts as all zeros, which no transform matrix equals, so the first
		// draw computes.
		if(appliedMat4x4 != localTransform.localToWorldMatrix) {
			appliedMat4x4 = localTransform.localToWorldMatrix;
			var box = MathOfPlanes.GetVertsFromBox(this);
			center = transform.TransformPoint((box[0] + box[2]) / 2.0f);
			dimensions = Vector2.Scale(transform.lossyScale, box[2] - box[0]);
		}
		
		Gizmos.color = new Color(0.5f, 0.5f, 0, 0.3f);
		Gizmos.DrawCube(center, dimensions);
		
	}
}
