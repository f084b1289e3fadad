/*
 * On a push-button event, finds a component on this GameObject by type name and enables or
 * disables it according to turnComponent.
 */
using System;
using UnityEngine;

[Serializable]
public class PBBehaviourOnOff : MonoBehaviour, IPBListener
{	
	public string targetComponent;
	
	public OnOff turnComponent;
	
	[Serializable]
	public enum OnOff { On, Off }
	
	public void OnPushButton () {
		// Components that are not Behaviours, such as a Transform, become null here and reach the
		// warning.
		var component = gameObject.GetComponent(targetComponent) as Behaviour;
		if (component) {
			if (turnComponent == OnOff.On) component.enabled = true;
			else component.enabled = false;
		} else Debug.LogWarning("Tried to Enable/Disable a component that doesn't exist, or the component is not a behaviour", this);
	}
}
