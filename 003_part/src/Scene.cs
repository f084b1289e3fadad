using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the root object of a streamed scene; the root is named after the scene's internal name,
/// so a loaded scene is found with GameObject.Find("/" + name). The scene's areas turn it on when
/// the player enters and off when the last player leaves or dies. Every ISceneBehaviour below the
/// root, inactive ones included, hears OnSceneInit once, then OnSceneEnter on each TurnOn and
/// OnSceneExit on each TurnOff. They are looked up again on every turn, so objects moved under the
/// root later (travelers, independent spawns) follow the scene too.
/// </summary>
[Serializable]
public class Scene : MonoBehaviour
{
	/// <summary>
	/// The live scenes, in load order; a scene leaves the list when its root is destroyed.
	/// </summary>
	[NonSerialized]
	public static List<Scene> allScenes = new List<Scene>();

	/// <summary>
	/// Name of a scene that is being loaded with the player already standing in it; that scene
	/// turns itself on as soon as it has started, and the order is cleared.
	/// </summary>
	[NonSerialized]
	public static string preorderedScene;

	/// <summary>
	/// A checkpoint's index in this list is what the save refers to.
	/// </summary>
	public Checkpoint[] checkpoints = new Checkpoint[0];

	/// <summary>
	/// Scenes loaded alongside this one when the player enters it.
	/// </summary>
	public string[] neighbouringNearbyScenes = new string[0];

	/// <summary>
	/// A meta scene doesn't take travelers under its root.
	/// </summary>
	public bool metaScene;

	bool initialized;
	bool on;

	public void Awake () {
		allScenes.Add(this);
	}

	/// <summary>
	/// Start runs once every object of the loaded scene has had its Awake.
	/// </summary>
	public void Start () {
		Init();
		if (preorderedScene == gameObject.name) {
			preorderedScene = null;
			TurnOn();
		}
	}

	public void OnDestroy () {
		allScenes.Remove(this);
	}

	/// <summary>
	/// An area may turn the scene on before its Start, so Init is also made sure of here.
	/// Turning on a scene that is on does nothing.
	/// </summary>
	public void TurnOn () {
		Init();
		if (on) return;
		on = true;
		foreach (ISceneBehaviour b in SceneBehaviours())
			b.OnSceneEnter();
	}

	/// <summary>
	/// Leaving and dying turn the scene off alike: behaviours reset themselves on the next enter,
	/// which after a death is the respawned player's.
	/// </summary>
	public void TurnOff (bool causedByDeath) {
		if (!on) return;
		on = false;
		foreach (ISceneBehaviour b in SceneBehaviours())
			b.OnSceneExit();
	}

	void Init () {
		if (initialized) return;
		initialized = true;
		foreach (ISceneBehaviour b in SceneBehaviours())
			b.OnSceneInit();
	}

	List<ISceneBehaviour> SceneBehaviours () {
		var result = new List<ISceneBehaviour>();
		foreach (Component c in GetComponentsInChildren(typeof(MonoBehaviour), true))
			if (c is ISceneBehaviour)
				result.Add((ISceneBehaviour)c);
		return result;
	}
}
