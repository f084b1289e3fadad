/*
 * Records the assigned barrier as open through SavedGame at each push-button event.
 */
using System;
using UnityEngine;

[Serializable]
public class PBBarrierOpener : MonoBehaviour, IPBListener
{	
	public Barrier barrier;
	
	public void OnPushButton () {
		SavedGame.SaveBarrierOpen(barrier);
	}
}
