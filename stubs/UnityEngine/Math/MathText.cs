// Part of the stand-in for the Unity engine: number formatting shared by the math types' ToString.
using System.Globalization;

namespace UnityEngine
{
	internal static class MathText
	{
		internal static string F(float f, string format)
		{
			return f.ToString(format, CultureInfo.InvariantCulture);
		}
	}
}
