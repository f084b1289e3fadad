/*
 * Maps points from one transform's local space into another's by way of world space, applying
 * other's localToWorld and then local's worldToLocal. The iterator forms read both matrices once,
 * on the first MoveNext, so later moves of either transform don't change the rest of the sequence.
 */
using System.Collections.Generic;
using UnityEngine;

public static class OtherToLocal
{
	/// <summary>
	/// The matrices come by ref, so the iterators hand over their cached matrices without copying
	/// them again for each point.
	/// </summary>
	public static Vector3 Transformed(ref Matrix4x4 otherLocalToWorld, ref Matrix4x4 localWorldToLocal, Vector3 v)
	{
		return localWorldToLocal.MultiplyPoint3x4(otherLocalToWorld.MultiplyPoint3x4(v));
	}

	public static Vector3 Transformed(Transform other, Transform local, Vector3 v)
	{
		Matrix4x4 localWorldToLocal = local.worldToLocalMatrix;
		return localWorldToLocal.MultiplyPoint3x4(other.localToWorldMatrix.MultiplyPoint3x4(v));
	}

	/// <summary>
	/// Corners get z 0 on the way in, and the Vector2 result drops the transformed z;
	/// Transformed3_1x1 keeps it.
	/// </summary>
	public static IEnumerator<Vector2> Transformed1x1(Transform other, Transform local)
	{
		Matrix4x4 otherLocalToWorld = other.localToWorldMatrix;
		Matrix4x4 localWorldToLocal = local.worldToLocalMatrix;
		foreach (Vector2 corner in MathOfPlanes.StandardSquare)
		{
			yield return Transformed(ref otherLocalToWorld, ref localWorldToLocal, corner);
		}
	}

	public static IEnumerator<Vector3> Transformed3_1x1(Transform other, Transform local)
	{
		Matrix4x4 otherLocalToWorld = other.localToWorldMatrix;
		Matrix4x4 localWorldToLocal = local.worldToLocalMatrix;
		foreach (Vector2 corner in MathOfPlanes.StandardSquare)
		{
			yield return Transformed(ref otherLocalToWorld, ref localWorldToLocal, corner);
		}
	}

	public static IEnumerator<Vector2> Transformed(Transform other, Transform local, IEnumerable<Vector2> verts)
	{
		Matrix4x4 otherLocalToWorld = other.localToWorldMatrix;
		Matrix4x4 localWorldToLocal = local.worldToLocalMatrix;
		foreach (Vector2 v in verts)
		{
			yield return Transformed(ref otherLocalToWorld, ref localWorldToLocal, v);
		}
	}
}
