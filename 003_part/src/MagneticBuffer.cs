using UnityEngine;
using System;

[Serializable]
public class MagneticBuffer : MonoBehaviour
{
	/// <summary>
	/// Minimum strength of the buffer. This should easily be exceeded by dynamic strength.
	/// </summary>
	public float minStrength;
	
	/// <summary>
	/// Idle strength. This is the strength of the magnetic attracted object when way is clear on both sides.
	/// </summary>
	public float idleStrength = 0.5f;
	
	/// <summary>
	/// Maximum strength from both sides.
	/// </summary>
	public float maxStrength = 1f;
	
	public int dynamicAmplitudeCap = 1;
	private float dynamicStrength;
	private float dynamicStrengthCollector;
	private float malfunctionFactor = 1f;
	
	/// <summary>
	/// Contributions add up until the next FixedUpdate, scaled down by dynamicAmplitudeCap; a cap
	/// of zero would divide by zero.
	/// </summary>
	public void AddDynamicStrength(float s)
	{
		dynamicStrengthCollector += s / dynamicAmplitudeCap;
	}
	
	public void SetMalfunctionFactor(float f)
	{
		malfunctionFactor = f;
	}
	
	public float Strength()
	{
		return dynamicStrength;
	}
	
	/// <summary>
	/// Maps -1..1 piecewise: 0 gives idleStrength, 1 gives maxStrength, -1 gives minStrength, then
	/// multiplies by malfunctionFactor. Example: idle 0.5, max 1, s 0.5 gives 0.75.
	/// </summary>
	public float StretchWithinLimits(float s)
	{
		float result = Mathf.Clamp(s, -1, 1);
		if(result > 0) {
			result = idleStrength + result * (maxStrength - idleStrength);
		} else { // result <= 0
			result = idleStrength + result * (idleStrength - minStrength);
		}
		return result * malfunctionFactor;
	}
	
	/// <summary>
	/// Strength only changes here, so Strength() returns the previous physics step's total, and the
	/// collector starts again from zero.
	/// </summary>
	public void FixedUpdate()
	{
		dynamicStrength = StretchWithinLimits(dynamicStrengthCollector);
		dynamicStrengthCollector = 0;
	}
}
