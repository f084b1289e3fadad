/*
 * Spins each listed cog about z in proportion to how far this object moved along x since the last
 * frame; moving 0.5 units with rotationSpeed 90 adds 45 degrees.
 */
using System;
using UnityEngine;

[Serializable]
public partial class CogRotater : MonoBehaviour {
	
	[Serializable]
	class Cog {
		public Transform transform;
		public float rotationSpeed;
	}
	
	[SerializeField] Cog[] cogs = new Cog[0];
	float oldXPos;
	
	Transform localTrans;
	
	public void Awake () {
        localTrans = transform;
		oldXPos = localTrans.position.x;
	}
	
	public void Update() {
		var pos = localTrans.position.x;
		var delta = pos - oldXPos;
		foreach (var cog in cogs) {
            var euler = cog.transform.eulerAngles;
			euler.z = cog.transform.eulerAngles.z + delta * cog.rotationSpeed;
			cog.transform.eulerAngles = euler;
		}
		oldXPos = pos;
	}
}
