/*
 * Keeps one wheel for the scene. Spawn creates it, or moves it back to the spawn point, and then
 * brings it to rest and makes it kinematic. ReleaseWheel hands it back to physics, and entering
 * the scene destroys it.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class WheelRespawner : SceneBehaviour{
	
	public Transform spawnpoint;
	public GameObject wheelSource;
	public Transform scene;
	private GameObject wheel;
	
	public void Spawn (){	
		StartCoroutine(_Spawn());
	}
	
	public override void OnSceneEnter () {
		RemoveWheel();
	}
	
	public void RemoveWheel (){
		Destroy(wheel);
	}
	
	public IEnumerator _Spawn () {
		if(wheel){
			wheel.transform.position = spawnpoint.position;	
		}else{
			float xRotation = 270;
			float yRotation = 0;
			float zRotation = 0;
			
			// The x rotation of 270 sets the wheel's starting orientation, and the new wheel is
			// parented to scene.
			wheel = (GameObject)Instantiate(wheelSource,spawnpoint.position,Quaternion.Euler(xRotation,yRotation,zRotation));
			wheel.transform.parent = scene;	
		}
		
		IEnumerator halt = HaltWheel();
		// Stepping HaltWheel by hand runs its waits inside this same coroutine.
		while(halt.MoveNext()){
			yield return halt.Current;
		}
	}
	
	public IEnumerator HaltWheel () {
		wheel.rigidbody.drag = 1000;
		// The heavy drag slows the wheel for five physics steps, which is 0.1 s at a step of 0.02,
		// before it is frozen.
		yield return new WaitForSeconds(Time.fixedDeltaTime*5f);
		wheel.rigidbody.isKinematic = true;	
	}
	
	public void ReleaseWheel () {
		if(wheel){
			Vector3 position = wheel.transform.position;
			// Zeroing z puts the wheel back on the z = 0 plane before physics resumes.
			position.z = 0;
			wheel.transform.position = position;
			wheel.rigidbody.drag = 0;
			wheel.rigidbody.isKinematic = false;
		}
	}
}
