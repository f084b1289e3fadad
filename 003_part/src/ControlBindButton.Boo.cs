/*
 * Holds an input function and writes text to its TextMesh when one is assigned.
 */
using UnityEngine;
[System.Serializable]
public class ControlBindButton : MonoBehaviour {
	
	public InputType function;
	public TextMesh textM;
	
	public void SetTextTo (string incT){
		if(textM)
			textM.text = incT;
	}
}
