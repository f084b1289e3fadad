/*
 * Draws the ledge's outline as a yellow gizmo, using the four corners of a unit square passed
 * through the object's transform. The corner points are cached and rebuilt only when OnDrawGizmos
 * finds that the local position, scale or rotation has changed since they were last built.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(BoxCollider))]
public class Ledge : Cornerbound {
	#region members
	static private Vector3[] corners = new Vector3[] {
			new Vector3(-0.5f, -0.5f),
			new Vector3(-0.5f, 0.5f),
			new Vector3(0.5f, 0.5f),
			new Vector3(0.5f, -0.5f)
	};
	
	private Vector3[] _localCorners;
	private Vector3[] localCorners {
		get {
			// Storing the transform values here lets the next OnDrawGizmos tell whether the cache
			// is stale.
			if(dirty || _localCorners == null || _localCorners.Length == 0) {
				applied_position = transform.localPosition;
				applied_localScale = transform.localScale;
				applied_rotation = transform.localRotation;
				_localCorners = new Vector3[4];
				for(int index = 0; index < corners.Length; index++) {
					_localCorners[index] = transform.TransformPoint(corners[index]);
				}
			}
			return _localCorners;
		}
	}
	
	private bool dirty;
	private Vector3 applied_position;
	private Vector3 applied_localScale;
	private Quaternion applied_rotation;
	#endregion
	
	public override void OnDrawGizmos() {
		// This must run before localCorners is read, because the getter rebuilds only when dirty
		// is set.
		dirty = applied_position != this.transform.localPosition || applied_localScale != this.transform.localScale || applied_rotation != this.transform.localRotation;
		Vector3[] lc = this.localCorners;
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(lc[0], lc[1]);
		Gizmos.DrawLine(lc[1], lc[2]);
		Gizmos.DrawLine(lc[2], lc[3]);
		Gizmos.DrawLine(lc[3], lc[0]);
	}
}
