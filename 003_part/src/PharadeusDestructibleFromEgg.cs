/*
 * Breakable debris that an egg blast can knock down. Die frees each rigidbody and flings it, then
 * hides the pieces after debrisFallTime seconds. Reset runs on scene init and exit. It hides
 * everything when the saved game marks Faradeus defeated; otherwise it moves each piece back to
 * the pose captured in Awake and makes it kinematic and visible again. The collider is the hit
 * target and is off whenever the debris is down.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PharadeusDestructibleFromEgg : SceneBehaviour, IVulnerable
{
	public Rigidbody[] debrisPieces;
	public float multiplier = 1.00f;
	public float debrisFallTime = 2.00f;
	Vector3[] originalPositions;
	Quaternion[] originalRotations;
	
	public void  Awake()
	{
		// Captured once here; Reset puts the debris back to these world positions and rotations.
		originalPositions = new Vector3[debrisPieces.Length];
		originalRotations = new Quaternion[debrisPieces.Length];
		for(int i = 0; i < debrisPieces.Length; ++i) {
			originalPositions[i] = debrisPieces[i].transform.position;
			originalRotations[i] = debrisPieces[i].transform.rotation;
		}
	}
	
	public void Reset()
	{
		// Stops a pending WaitAndDestroy so it cannot hide pieces that are being restored.
		StopAllCoroutines();
		SavedGame.Load( delegate (SavedGameState s) {
			if ((s.defeatedBosses & Boss.Faradeus) != 0) TurnOffFast();
			else{
				for(int i = 0; i < debrisPieces.Length; ++i) {
					debrisPieces[i].transform.position = originalPositions[i];
					debrisPieces[i].transform.rotation = originalRotations[i];
				}
				TurnOnFast();
			}
		});
	}
	
	/// <summary>
	/// The force flag is ignored; both overloads break the debris the same way.
	/// </summary>
	public override bool Die(CauseOfDeath cod, bool force) { return Die(cod); }
	public override bool Die(CauseOfDeath cod)
	{
		collider.enabled = false;
		
		foreach( Rigidbody r in debrisPieces )
		{
			r.isKinematic = false;
			r.useGravity = true;
			// The horizontal push is multiplier*350*(0.5-r), between -175 and 175 times
			// multiplier, and the downward push is 100 to 200; for r=0.2 and multiplier 1 the x
			// force is 105.
			Vector3 movement = multiplier*Vector3.right*350.0f*(0.5f-UnityEngine.Random.value) + 
				Vector3.down*(100.0f+100.0f*UnityEngine.Random.value);
			r.AddForce(movement);
		}
		StartCoroutine(WaitAndDestroy(debrisFallTime));
		return false; //we do not want to use normal boss death
	}
	
	public IEnumerator WaitAndDestroy( float waitTime )
	{
		yield return new WaitForSeconds(waitTime);
		foreach( Rigidbody r in debrisPieces )
		{	
			r.gameObject.SetActive(false);
		}
	}
	
	public void TurnOnFast()
	{
		collider.enabled = true;
		foreach( Rigidbody r in debrisPieces )
		{
			r.isKinematic = true;
			r.useGravity = false;
			r.gameObject.SetActive(true);
		}
	}
	
	public void TurnOffFast()
	{
		collider.enabled = false;
		foreach( Rigidbody r in debrisPieces )
		{
			r.isKinematic = true;
			r.useGravity = false;
			r.gameObject.SetActive(false);
		}
	}
	
	public override void OnSceneExit()
	{
		this.Reset();
	}
	
	public override void OnSceneInit()
	{
		this.Reset();
	}
	
	public void  OnDestroy()
	{
	}
}
