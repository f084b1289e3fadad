/*
 * Drives a map mesh's material alpha along one of three curves and keeps the shader's
 * "_XDisplacement" tied to a map centre's horizontal screen position. An element with mapAgent set
 * does none of this and forwards state changes to that agent.
 */
using System;
using UnityEngine;

[Serializable]
public class MapElement : MonoBehaviour
{
	public float currentAlpha;
	public MapElement mapAgent;
	public MapElementAnimationContainer animationContainer;
	public Transform centerOfMap;
	public Camera mapCamera;
	private AnimationCurve currentCurve;
	private MapElementState _state;
	private MeshRenderer localRenderer;
	
	public MapElement()
	{
	}

	public void Awake()
	{
		if (!mapAgent)
		{
			localRenderer = GetComponent(typeof(MeshRenderer)) as MeshRenderer;
			float alpha = 0;
			Color c = localRenderer.material.color;
			c.a = alpha;
			localRenderer.material.color = c;
			currentCurve = animationContainer.lowAnimation;
		}
	}

	public void Update()
	{
		if (!mapAgent)
		{
			// Real time since startup keeps the curve moving when Time.timeScale is zero or
			// changed.
			float alpha = currentCurve.Evaluate(Time.realtimeSinceStartup);
			Color c = localRenderer.material.color;
			c.a = alpha;
			localRenderer.material.color = c;
			// Takes the viewport x, centres it on 0 and scales it by aspect: x 0.75 at aspect 1.6
			// gives 0.4.
			float newX = (mapCamera.WorldToViewportPoint(centerOfMap.position).x - 0.5f) * mapCamera.aspect;
			localRenderer.material.SetFloat("_XDisplacement", newX);
		}
	}

	public MapElementState state
	{
		set
		{
			if (mapAgent)
			{
				mapAgent.state = value;
			}
			else
			{
				// A Low state accepts any value; otherwise only Pulse gets through, so a High
				// state ignores Low and High requests.
				if (value == MapElementState.Pulse || _state == MapElementState.Low)
				{
					_state = value;
				}
				if (_state == MapElementState.Low)
				{
					currentCurve = animationContainer.lowAnimation;
				}
				else if (_state == MapElementState.High)
				{
					currentCurve = animationContainer.highAnimation;
				}
				else if (_state == MapElementState.Pulse)
				{
					currentCurve = animationContainer.pulseAnimation;
				}
			}
		}
	}
}
