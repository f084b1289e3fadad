/*
 * On destruction, destroys the object of every live entry in EndGame.transitionObjects.
 */
using UnityEngine;

[System.Serializable]
public class EndGameRemover : MonoBehaviour {
	
	public void OnDestroy (){
		foreach(EndGame transition in EndGame.transitionObjects)
				if(transition) Destroy(transition.gameObject);
	}
}
