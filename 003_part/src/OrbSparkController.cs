using UnityEngine;
using System;

/// <summary>
/// Sparks where the boss's cables broke: SparkOn(1) starts the first cable's sparks and light,
/// SparkOn(2) the second's, SparkOn(3) the third's. They go on until the fight is reset.
/// </summary>
[Serializable]
public class OrbSparkController : MonoBehaviour {
	[Serializable]
	public class Spark {
		public ParticleSystem particles;
		public Light light;
	}

	/// <summary>
	/// The most recently woken controller.
	/// </summary>
	[NonSerialized]
	public static OrbSparkController controller;

	public Spark[] sparks;

	public void Awake() {
		controller = this;
		StopAllSparks();
	}

	public void SparkOn(int cable) {
		Spark spark = sparks[cable - 1];
		spark.particles.Play();
		spark.light.enabled = true;
	}

	public void StopAllSparks() {
		foreach (Spark spark in sparks) {
			spark.particles.Stop();
			spark.light.enabled = false;
		}
	}
}
