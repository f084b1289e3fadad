/*
 * In the editor, draws the outline of the attached box in yellow. The four corners are converted
 * to world space and cached, and they are rebuilt only when the local-to-world matrix changes.
 */
using UnityEngine;

	[System.Serializable]
	[RequireComponent(typeof(BoxCollider))]
	public class CameraLimits : MonoBehaviour
	{
		[System.NonSerialized]
		private Transform _localTransform;
		[System.NonSerialized]
		private Matrix4x4 appliedMat4x4;
		[System.NonSerialized]
		private Vector3[] corners;

		public Transform localTransform {
			get {
				if (!_localTransform) {
					_localTransform = transform;
				}
				return _localTransform;
			}
		}

		public void OnDrawGizmos ()
		{
			// A changed matrix means the object moved, rotated or scaled, so the cached corners
			// are stale.
			if (corners == null || appliedMat4x4 != localTransform.localToWorldMatrix) {
				appliedMat4x4 = localTransform.localToWorldMatrix;
				corners = new Vector3[4];
				var verts = MathOfPlanes.GetVertsFromBox (this);
				for (var index = 0; index < verts.Length; index++) {
					var vector = verts[index];
					corners[index] = localTransform.TransformPoint(vector);
				}
			}
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine (corners[0], corners[1]);
			Gizmos.DrawLine (corners[1], corners[2]);
			Gizmos.DrawLine (corners[2], corners[3]);
			Gizmos.DrawLine (corners[3], corners[0]);
		}
	}
