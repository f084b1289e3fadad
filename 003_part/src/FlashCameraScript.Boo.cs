/*
 * Renders activeCamera at start and every half second after, each SnapLoop run starting a new one
 * after its wait.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class FlashCameraScript : MonoBehaviour {
	
	public Camera activeCamera;
	
	public void Start (){
		StartCoroutine(this.SnapLoop());
	}
	
	public IEnumerator SnapLoop (){
		Snap();
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(SnapLoop());
		yield break;
	}
	
	public void Snap (){
		activeCamera.Render();
		Debug.Log("Rendering");
	}
}
