/*
 * Closes the boss arena's entry and exit gates the first time the player enters this trigger. Once
 * the saved game records Faradeus as defeated, the trigger object is switched off on scene init
 * and enter.
 */
using System;
using UnityEngine;

[Serializable]
public class PharadeusCloseLid : SceneBehaviour
{
	public GameObject entryGate;
	public GameObject exitGate;
	/// <summary>
	/// Static, so one closed state is shared by every instance; it blocks closing again until
	/// OnSceneExit clears it.
	/// </summary>
	[NonSerialized]
	private static bool isClosed;
	
	public override void  OnSceneInit()
	{
		// Checks the Faradeus bit of the defeatedBosses flags; a defeated boss leaves the gates
		// open by disabling this whole object.
		SavedGame.Load( delegate (SavedGameState s) {
			if( (s.defeatedBosses & Boss.Faradeus) != 0 ) this.gameObject.SetActive(false);
		});
	}
	
	public override void  OnSceneEnter()
	{
		SavedGame.Load( delegate (SavedGameState s) {
			if( (s.defeatedBosses & Boss.Faradeus) != 0 ) this.gameObject.SetActive(false);
		});
	}
	
	public override void  OnSceneExit()
	{
		isClosed = false;
	}
	
	public void  OnTriggerEnter( Collider col  )
	{
		if( isClosed ) return;
		
		Player player = col.gameObject.GetComponent<Player>();
		if( player )
		{
			isClosed = true;
			entryGate.GetComponent<Animation>().Play("PharadeusEntryClose");
			exitGate.GetComponent<Animation>().Play("PharadeusExitGateClose");
		}
	}
}
