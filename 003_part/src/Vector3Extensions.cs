using System;
using System.Collections.Generic;
using UnityEngine;

public static class Vector3Extensions
{
	public static Vector3 ChangeX (this Vector3 v, float x) {
		v.x = x;
		return v;
	}

	public static Vector3 ChangeY (this Vector3 v, float y) {
		v.y = y;
		return v;
	}

	/// <summary>
	/// A copy with the given components replaced, e.g. v.ApplyNew(z: 0).
	/// </summary>
	public static Vector3 ApplyNew (this Vector3 v, float? x = null, float? y = null, float? z = null) {
		if (x.HasValue) v.x = x.Value;
		if (y.HasValue) v.y = y.Value;
		if (z.HasValue) v.z = z.Value;
		return v;
	}

	/// <summary>
	/// Endless steps out from v along direction, spacing apart, the positive side first:
	/// v, v+d, v-d, v+2d, v-2d, … with d = direction * spacing.
	/// </summary>
	public static IEnumerable<Vector3> Loop (this Vector3 v, Vector3 direction, float spacing) {
		yield return v;
		for (int i = 1; ; i++) {
			Vector3 d = direction * (spacing * i);
			yield return v + d;
			yield return v - d;
		}
	}
}
