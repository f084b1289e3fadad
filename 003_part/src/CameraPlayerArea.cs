/*
 * Forwards player presence to the rail: the first player entering calls Enter, and the last one
 * escaping or dying calls Leave. In the editor it also draws the area as a green outline with a
 * translucent fill.
 */
using UnityEngine;

	[System.Serializable]
	[RequireComponent(typeof(BoxCollider))]
	public class CameraPlayerArea : BasicPlayerArea {
		public CameraRail rail;
		[System.NonSerialized]
		private Transform _localTransform;
		[System.NonSerialized]
		private Matrix4x4 appliedMat4x4;
		[System.NonSerialized]
		private Vector2[] corners;
		[System.NonSerialized]
		private Vector2 dimensions;
		[System.NonSerialized]
		private Vector3 center;

		public Transform localTransform {
			get {
				if (!_localTransform) {
					_localTransform = transform;
				}
				return _localTransform;
			}
		}

		public override void Awake ()
		{
			if (!rail) {
				// Falls back to a CameraRail on the parent object when none is assigned.
				rail = transform.parent.GetComponent<CameraRail> ();
			}
		}

		public override void OnFirstPlayerEnter ()
		{
			rail.Enter ();
		}

		public override void OnLastPlayerEscaped ()
		{
			rail.Leave ();
		}

		public override void OnLastPlayerDead ()
		{
			rail.Leave ();
		}

		public override void OnDrawGizmos ()
		{
			if (corners == null || appliedMat4x4 != localTransform.localToWorldMatrix) {
				appliedMat4x4 = localTransform.localToWorldMatrix;
				corners = MathOfPlanes.GetVertsFromBox (this);
				// The centre and size are taken from the local corners before the loop below
				// converts them to world points in place; running that loop first would mix up the
				// spaces.
				center = this.transform.TransformPoint((corners[0] + corners[2]) / 2f);
				// Scaling the local diagonal by lossyScale gives the world-space width and height
				// of the gizmo cube.
				dimensions = Vector2.Scale(this.transform.lossyScale, corners[2] - corners[0]);
				for (var i = 0; i < corners.Length; i++) {
					corners[i] = transform.TransformPoint (corners[i]);	
				}
			}

			Gizmos.color = Color.green;
			Gizmos.DrawLine (corners[0], corners[1]);
			Gizmos.DrawLine (corners[1], corners[2]);
			Gizmos.DrawLine (corners[2], corners[3]);
			Gizmos.DrawLine (corners[3], corners[0]);
			Gizmos.color = new Color (0, 0.5f, 0, 0.2f);
			Gizmos.DrawCube (center, dimensions);
		}
	}
