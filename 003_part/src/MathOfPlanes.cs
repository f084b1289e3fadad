using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Corners of boxes in their local plane. Corners always run bottom-left, top-left, top-right,
/// bottom-right.
/// </summary>
public static class MathOfPlanes
{
	/// <summary>
	/// The unit square around the origin, a fresh array on every read.
	/// </summary>
	public static Vector2[] StandardSquare {
		get {
			return new Vector2[] {
				new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f),
				new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f)
			};
		}
	}

	/// <summary>
	/// The local corners of the component's BoxCollider, or the unit square when it has none.
	/// Example: size (2,1) at center (0,0) gives (-1,-0.5), (-1,0.5), (1,0.5), (1,-0.5).
	/// </summary>
	public static Vector2[] GetVertsFromBox (Component c) {
		BoxCollider box = c.GetComponent<BoxCollider>();
		if (!box) return StandardSquare;
		float hw = box.size.x * 0.5f;
		float hh = box.size.y * 0.5f;
		float x = box.center.x;
		float y = box.center.y;
		return new Vector2[] {
			new Vector2(x - hw, y - hh), new Vector2(x - hw, y + hh),
			new Vector2(x + hw, y + hh), new Vector2(x + hw, y - hh)
		};
	}

	/// <summary>
	/// Whether the remote corners, already in the local space, overlap the local rectangle by more
	/// than an edge or a point.
	/// </summary>
	public static bool RectIntersectsRect (Vector2[] local, IEnumerator<Vector2> remote) {
		return MathOfIntersection.HasIntersection(local, remote);
	}
}
