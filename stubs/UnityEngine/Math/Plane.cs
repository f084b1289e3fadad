// Part of the stand-in for the Unity engine: Plane (points p with Dot(normal, p) + distance == 0).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		// enter is the distance along the ray; false when parallel or the plane is behind the origin.
	}
}
