/*
 * Loads scenes additively one at a time. Load creates a temporary object whose coroutine queues
 * the scene, loads it, destroys the object and reports loading done; LoadManually queues the same
 * way inside the caller's coroutine. A scene already queued is not loaded a second time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[Serializable()]
public class SceneLoader : MonoBehaviour {
	[NonSerialized()]
	static List<string> loadingScenes = new List<string>();
	[NonSerialized()]
	static int numLoadingScenes = 0;
	[NonSerialized()]
	static int numLoaders = 0;
	public static bool AnyLoading() { return numLoaders > 0; }
	public static bool CurrentlyLoading(string scene) { return loadingScenes.Contains(scene); }
	public string scene;
	public static void Load(string scene) {
		var go = new GameObject("[SceneLoader ("+scene+")]", typeof(SceneLoader));
		go.GetComponent<SceneLoader>().scene = scene;
	}
	public static IEnumerator LoadManually(string scene) {
		if (!loadingScenes.Contains(scene)) {
			loadingScenes.Add(scene);
			// Only one waiting coroutine gets past this at a time, since the check and the
			// increment run in the same frame.
			while(numLoadingScenes > 0)
				yield return null;
			numLoadingScenes++;
			yield return Application.LoadLevelAdditiveAsync(scene);
			numLoadingScenes--;
			loadingScenes.Remove(scene);
		}
	}
	public void Awake()
	{
		numLoaders++;
	}

	public void OnDestroy()
	{
		numLoaders--;
	}

	public void Start() {
		StartCoroutine(load(scene));
	}
	IEnumerator load(string scene) {
		if (!loadingScenes.Contains(scene)) {
			loadingScenes.Add(scene);
			while(numLoadingScenes > 0)
				yield return null;
			numLoadingScenes++;
			yield return Application.LoadLevelAdditiveAsync(scene);
			numLoadingScenes--;
			loadingScenes.Remove(scene);
		}
		UnityEngine.Object.Destroy(this.gameObject);
		GCUtility.LoadingDone();
	}
}
