/*
 * Drifts the Rigidbody with a small random force. The force is chosen anew every 0.5 to 1.5
 * seconds and applied every physics step.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Rigidbody))]
public class MagnetFly : MonoBehaviour
{

	protected Vector3 currentForce;


	public void Start ()
	{
		StartCoroutine(UpdateForce());
	}

	public IEnumerator UpdateForce ()
	{
		while (true) {
			currentForce = new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.1f, 0.1f), 0);
			yield return new WaitForSeconds(UnityEngine.Random.value + 0.5f);
		}
	}

	public void FixedUpdate ()
	{
		rigidbody.AddForce(currentForce);
	}
}
