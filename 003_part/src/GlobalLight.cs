/*
 * Keeps one directional light for the scene and crossfades its color and intensity, together with
 * the scene's ambient color, toward targets passed to the static SetValue calls. The first call
 * creates the light object if none exists. Each call records the present values as the start and
 * the new ones as the end, and LateUpdate interpolates between them over the fade time.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Light))]
public class GlobalLight : MonoBehaviour
{
	[NonSerialized]
	private static GlobalLight instance;
	[NonSerialized]
	private static bool destructing;
	public float crossfadeTime;
	private Color previousColor;
	private Color targetColor;
	private float previousIntensity;
	private float targetIntensity;
	private bool blackAmbientLight;
	private Color ambientLightAnchor;
	private float startTime;
	private float targetTime;
	private Light localLight;

	public GlobalLight()
	{
		crossfadeTime = 1f;
	}

	public static void Unblock()
	{
		// OnDisable sets destructing, which stops SetValue from creating a new light; only this
		// call allows creation again.
		destructing = false;
	}

	public static void SetValue(float i)
	{
		// useTargetColor is false, so Color.black is ignored and only the intensity changes.
		SetValue(Color.black, i, false, 0, false, false);
	}

	public static void SetValue(Color c, float i)
	{
		SetValue(c, i, true, 0, false, false);
	}

	public static void SetValue(Color c, float i, float fadeTime)
	{
		SetValue(c, i, true, fadeTime, true, false);
	}

	public static void SetValue(Color c, float i, bool blackAmbientLight_)
	{
		SetValue(c, i, true, 0, false, blackAmbientLight_);
	}

	public static void SetValue(Color c, float i, float fadeTime, bool blackAmbientLight_)
	{
		SetValue(c, i, true, fadeTime, true, blackAmbientLight_);
	}

	private static void SetValue(Color c, float i, bool useTargetColor, float fadeTime, bool useFadeTime, bool blackAmbientLight_)
	{
		if (!destructing && !instance)
		{
			GameObject newObject = new GameObject("[GlobalLight]", new Type[1]
			{
			typeof(GlobalLight)
			});
			// Adding the component runs its Awake at once, which sets instance before the check
			// below.
			newObject.light.type = LightType.Directional;
			// Clears bit 14 of the mask, so the light skips objects on layer 14.
			newObject.light.cullingMask = newObject.light.cullingMask & -16385;
		}
		if (instance)
		{
			instance.startTime = Time.time;
			instance.targetTime = Time.time + ((!useFadeTime) ? instance.crossfadeTime : fadeTime);
			// Starting from the light's present values lets a new call take over smoothly from a
			// fade still in progress.
			instance.previousColor = instance.localLight.color;
			instance.previousIntensity = instance.localLight.intensity;
			instance.targetIntensity = i;
			if (useTargetColor)
			{
				instance.targetColor = c;
			}
			instance.blackAmbientLight = blackAmbientLight_;
			instance.ambientLightAnchor = RenderSettings.ambientLight;
		}
	}

	public void Awake()
	{
		instance = this;
		localLight = light;
	}

	public void OnDisable()
	{
		destructing = true;
	}

	public void LateUpdate()
	{
		if (targetTime >= Time.time)
		{
			// With start 10 s, target 11 s and time 10.25 s, t is 0.25. With a zero fade time, t
			// is 0 in that same frame and the next frame takes the branch below.
			float t = Mathf.InverseLerp(startTime, targetTime, Time.time);
			localLight.color = Color.Lerp(previousColor, targetColor, t);
			localLight.intensity = Mathf.Lerp(previousIntensity, targetIntensity, t);
			Color color = RenderSettings.ambientLight;
			Color to = Color.Lerp(ambientLightAnchor, (!blackAmbientLight) ? AmbientLighting.standardAmbientColor : Color.black, t);
			if (color != to)
			{
				RenderSettings.ambientLight = to;
			}
		}
		else
		{
			// Until the first SetValue, the targets hold their default zero values, and this
			// branch applies them every frame.
			localLight.color = targetColor;
			localLight.intensity = targetIntensity;
			RenderSettings.ambientLight = ((!blackAmbientLight) ? AmbientLighting.standardAmbientColor : Color.black);
		}
	}
}
