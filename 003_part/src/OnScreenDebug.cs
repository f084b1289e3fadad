using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug messages drawn over the game for a number of seconds (real time, so they outlast a
/// pause), and written to the log. The object that draws them is made on the first message and
/// stays across level loads.
/// </summary>
[Serializable]
public class OnScreenDebug : MonoBehaviour
{
	[NonSerialized]
	static OnScreenDebug instance;

	[NonSerialized]
	readonly List<KeyValuePair<string, float>> messages = new List<KeyValuePair<string, float>>();

	public static void Log(string message, float seconds)
	{
		Debug.Log(message);
		if (!instance)
		{
			GameObject go = new GameObject("OnScreenDebug");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<OnScreenDebug>();
		}
		instance.messages.Add(new KeyValuePair<string, float>(message, Time.realtimeSinceStartup + seconds));
	}

	public void OnGUI()
	{
		messages.RemoveAll((KeyValuePair<string, float> m) => m.Value < Time.realtimeSinceStartup);
		foreach (KeyValuePair<string, float> m in messages)
		{
			GUILayout.Label(m.Key);
		}
	}
}
