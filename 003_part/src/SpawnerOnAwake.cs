/*
 * A Spawner that restarts spawning each time it is enabled.
 */
using UnityEngine;


[System.Serializable]
public class SpawnerOnAwake : Spawner
{
	public void OnEnable()
	{
		SpawnerStart();
	}
}
