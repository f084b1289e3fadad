/*
 * Scene table stored as an asset under Resources and loaded on first use, giving each scene's
 * internal and display names by list position, and positions by internal name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[Serializable()]
public class SceneIndexEntry {
	public string internalName;
	public string displayName;
	public SceneIndexEntry(string intn, string dn) {
		internalName = intn;
		displayName = dn;
	}
}
[Serializable()]
public class SceneIndexRegister : ScriptableObject {
	[NonSerialized()]
	static SceneIndexRegister _instance;
	static SceneIndexRegister instance {
		get {
			if (!_instance)
				_instance = (SceneIndexRegister)Resources.Load("Standard/SceneIndexRegister", typeof(SceneIndexRegister));
			return _instance;
		}
	}
	Dictionary<string, int> _cache;
	/// <summary>
	/// Built once from scenes; a repeated internal name maps to its last position, and later edits
	/// to scenes are not picked up.
	/// </summary>
	Dictionary<string, int> cache {
		get {
			if (_cache == null) {
				_cache = new Dictionary<string, int>();
				for (int i = 0; i < scenes.Length; i++) {
					_cache[scenes[i].internalName] = i;
				}
			}
			return _cache;
		}
	}

	public SceneIndexEntry[] scenes;
	public static int GetIndex(string internalName) {
		int index;
		// An unknown name leaves index at its default, so the result is 0, the first scene's
		// position.
		instance.cache.TryGetValue(internalName, out index);
		return index;
	}
	public static string GetName(int index) {
		var scenes = instance.scenes;
		// An index past the end logs and returns "Unknown" instead of throwing.
		if (index < scenes.Length) {
			return scenes[index].displayName;
		} else {
			Debug.Log ("Could not find scene #"+index);
			return "Unknown";
		}
		
	}
	public static string GetInternalName(int index) {
		var scenes = instance.scenes;
		if (index < scenes.Length) {
			return scenes[index].internalName;
		} else {
			Debug.Log ("Could not find scene #"+index);
			return "Unknown";
		}
		
	}
	public static string[] AllScenes()
	{
		return ( from scn in instance.scenes select scn.internalName ).ToArray();
	}
	public static string[] AllNames()
	{
		return ( from scn in instance.scenes select scn.displayName ).ToArray();
	}
}
