/*
 * Forwards trigger hits on this object to the assigned Attractor's charging.
 */
using UnityEngine;

[System.Serializable]
public class AttractorTriggerProxy:MonoBehaviour
{
public Attractor attractor;	
public void OnTriggerEnter(Collider c){ attractor.OnTriggerEnter(c);}
}
