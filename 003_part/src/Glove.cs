/*
 * Component whose deactivate call hides its whole game object.
 */
using UnityEngine;

[System.Serializable]
public class Glove : MonoBehaviour
{
	public Glove ()
	{
		
	}
	
	public void deactivate ()
	{
		gameObject.SetActive (false);
	}
}
