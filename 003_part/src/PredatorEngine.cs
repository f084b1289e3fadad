/*
 * Serializable pair of limits, maximum force and maximum momentum, exposed both as public fields
 * and as properties that read and write them directly.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class PredatorEngine
{
	
	public float _maxForce;
	
	public float _maxMomentum;
	
	public PredatorEngine()
	{
	}
	
	public float maxForce
	{
		get
		{
			return _maxForce;
		}
		
		set
		{
			_maxForce = value;
		}
	}
	
	public float maxMomentum
	{
		get
		{
			return _maxMomentum;
		}
		
		set
		{
			_maxMomentum = value;
		}
	}
}
