/*
 * Pushes a chosen rigidbody along one axis once an object with a matching name enters this box
 * trigger. A second instance set up as the stopper uses the same trigger check with its stop name.
 * On a match it calls StopMovingStuff on the linked mover, which clears the flag so Update stops
 * pushing.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[System.Serializable]
public class AddForceOnNameEnter : MonoBehaviour
{
	public string nameToTriggerBy = string.Empty ;
	public GameObject gameObjectToMove = null ;
	public float forceToAdd = 40.0f ;
	public forceDir direction = forceDir.XPluss ;
	public bool isThisTheStopperScript = false ;
	public AddForceOnNameEnter ifStopperPutMoverScriptHere = null ;
	public string nameToStopBy = string.Empty ;
	
	bool forceIt = false ;
	
	public void  Awake ()
	{
		// Swapping the name in here lets OnTriggerEnter compare against a single field in both
		// roles.
		if (isThisTheStopperScript)
			nameToTriggerBy = nameToStopBy ;
	}
	
	public void  Update ()
	{
		if (forceIt)
		{
			// Force is added on every frame while the flag stays set; with no target object or no
			// Rigidbody on it, nothing happens.
			Rigidbody rbody = gameObjectToMove ? gameObjectToMove.GetComponent< Rigidbody >() : null ;
			
			if (gameObjectToMove && rbody)
			{
				if (direction == forceDir.XPluss || direction == forceDir.XMinus)
				{
					if (direction == forceDir.XPluss)
						rbody.AddForce (new Vector3( forceToAdd, 0, 0), ForceMode.Force) ;
					else
						rbody.AddForce (new Vector3(-forceToAdd, 0, 0), ForceMode.Force) ;
				}
				
				if (direction == forceDir.YPluss || direction == forceDir.YMinus)
				{
					if (direction == forceDir.YPluss)
						rbody.AddForce (new Vector3(0,  forceToAdd, 0), ForceMode.Force) ;
					else
						rbody.AddForce (new Vector3(0, -forceToAdd, 0), ForceMode.Force) ;
				}
				
				if (direction == forceDir.ZPluss || direction == forceDir.ZMinus)
				{
					if (direction == forceDir.ZPluss)
						rbody.AddForce (new Vector3(0, 0,  forceToAdd), ForceMode.Force) ;
					else
						rbody.AddForce (new Vector3(0, 0, -forceToAdd), ForceMode.Force) ;
				}
			}
		}
	}
	
	public void  OnTriggerEnter (Collider collider)
	{
		// An empty trigger name never matches, so an instance with no name set never fires.
		if (collider.gameObject.name == nameToTriggerBy && nameToTriggerBy != string.Empty)
		{
			if (isThisTheStopperScript)
				ifStopperPutMoverScriptHere.StopMovingStuff () ;
			else
				forceIt = true ;
		}
	}
	
	public void StopMovingStuff ()
	{
		forceIt = false ;
	}
	
	[System.Serializable]
	public enum forceDir
	{
		XPluss,
		XMinus,
		YPluss,
		YMinus,
		ZPluss,
		ZMinus
	}
}
