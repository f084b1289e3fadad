/*
 * Moves two shock wave transforms apart at speedOfDistortWave units per second, the right one
 * along its own +x and the left one along its own -x. The whole object is destroyed after
 * lifeTimer seconds.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class PharadeusShockWave : MonoBehaviour
{
	public float lifeTimer = 10.00f;
	public Transform rightShockWave;
	public Transform leftShockWave;
	public float speedOfDistortWave = 7.50f;
	
	public void  Awake()
	{
		StartCoroutine(SelfDestruct());
	}
	
	public void  Update()
	{
		// The target is one unit ahead, so each frame moves speed*deltaTime, 0.125 at 7.5 and 60
		// fps.
		rightShockWave.position = Vector3.MoveTowards(rightShockWave.position, rightShockWave.position + rightShockWave.TransformDirection(new Vector3(1,0,0)), speedOfDistortWave * Time.deltaTime);
		leftShockWave.position = Vector3.MoveTowards(leftShockWave.position, leftShockWave.position + leftShockWave.TransformDirection(new Vector3(-1,0,0)), speedOfDistortWave * Time.deltaTime);
	}
	
	public IEnumerator SelfDestruct()
	{
		yield return new WaitForSeconds(lifeTimer);
		Destroy(this.gameObject);
	}
}
