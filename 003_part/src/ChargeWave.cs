/*
 * Spawns three pairs of radio-wave prefabs 0.15 s apart, each pair with one wave heading to the
 * target and one heading back, and destroys each wave 1.8 s after it spawns. WaveParent creates
 * the holder, Wave starts the timed coroutine, and Update grows and moves every live wave each
 * frame.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class ChargeWave : MonoBehaviour {
	/// <summary>
	/// These tuning values are kept out of serialization, so the inspector cannot override them.
	/// </summary>
	[System.NonSerialized]
	public readonly float moveSpeed = 3.0f;

	[System.NonSerialized]
	public readonly float growSpeed = 1.1f;

	[System.NonSerialized]
	public readonly float delayBetweenSparks = 0.15f;

	[System.NonSerialized]
	public readonly float waveLiveTime = 1.8f;

	[System.Serializable]
	private class WaveObject {
		public GameObject gameObject;
		public Transform transform;
		public Vector3 target;
	}

	/// <summary>
	/// The holder is placed at z offset -0.057, the same z that Wave forces on its targets.
	/// </summary>
	public static ChargeWave WaveParent(Transform parent) {
		GameObject obj = new GameObject("WaveParent", typeof(ChargeWave));
		Transform t = obj.transform;
		t.parent = parent;
		t.localPosition = new Vector3(0, 0, -0.057f);
		return obj.GetComponent<ChargeWave>();
	}

	private List<WaveObject> waves = new List<WaveObject>();

	public void Wave(Charge charge, Vector3 target) {
		StartCoroutine(WaveCoroutine(transform, charge, new Vector3(target.x, target.y, -0.057f)));
	}

	/// <summary>
	/// Pairs spawn at 0, 0.15 and 0.3 s. The first pair is destroyed at 0.3 + (1.8 - 0.3) = 1.8 s
	/// and the others at 1.95 and 2.1 s, so each wave lives 1.8 s. parent.position is read at each
	/// spawn, so later pairs start from wherever the parent is then.
	/// </summary>
	private IEnumerator WaveCoroutine(Transform parent, Charge charge, Vector3 target) {
		WaveObject w0 = StartWave(parent, parent.position, target, charge);
		waves.Add(w0);
		WaveObject w1 = StartWave(parent, target, parent.position, charge);
		waves.Add(w1);

		yield return new WaitForSeconds(delayBetweenSparks);
		WaveObject w2 = StartWave(parent, parent.position, target, charge);
		waves.Add(w2);
		WaveObject w3 = StartWave(parent, target, parent.position, charge);
		waves.Add(w3);

		yield return new WaitForSeconds(delayBetweenSparks);
		WaveObject w4 = StartWave(parent, parent.position, target, charge);
		waves.Add(w4);
		WaveObject w5 = StartWave(parent, target, parent.position, charge);
		waves.Add(w5);

		yield return new WaitForSeconds(waveLiveTime - 2 * delayBetweenSparks);
		Destroy(w0.gameObject);
		waves.Remove(w0);
		Destroy(w1.gameObject);
		waves.Remove(w1);

		yield return new WaitForSeconds(delayBetweenSparks);
		Destroy(w2.gameObject);
		waves.Remove(w2);
		Destroy(w3.gameObject);
		waves.Remove(w3);

		yield return new WaitForSeconds(delayBetweenSparks);
		Destroy(w4.gameObject);
		waves.Remove(w4);
		Destroy(w5.gameObject);
		waves.Remove(w5);
	}

	private WaveObject StartWave(Transform parent, Vector3 src, Vector3 dest, Charge charge) {
		// Any charge other than Positive uses the negative prefab.
		GameObject prefab = (charge == Charge.Positive ? GameConfig.config.positiveRadioWave : GameConfig.config.negativeRadioWave);
		WaveObject w = new WaveObject();
		// The prefab's up axis is turned to point from src to dest.
		w.gameObject = (GameObject)Instantiate(prefab, src, Quaternion.FromToRotation(Vector3.up, dest - src));
		w.transform = w.gameObject.transform;
		w.transform.parent = parent;
		w.target = dest;
		return w;
	}

	/// <summary>
	/// Scale grows by (1 + 1.1)^dt, which is 2.1 times per second, and waves move 3 units per
	/// second, stopping at the target because MoveTowards does not overshoot. Destroyed waves are
	/// collected and removed after the loop, because the list cannot change while it is being
	/// enumerated.
	/// </summary>
	public void Update() {
		List delete = new List();
		foreach (WaveObject w in waves) {
			if (w.gameObject) {
				w.transform.localScale *= Mathf.Pow(1 + growSpeed, Time.deltaTime);
				w.transform.position = Vector3.MoveTowards(w.transform.position, w.target, Time.deltaTime * moveSpeed);
			} else {
				delete.Add(w);
			}
		}
		foreach (WaveObject o in delete)
			waves.Remove(o);
	}
}
