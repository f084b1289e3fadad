/*
 * Uses reflection to resolve a type by name and checks that it is a MonoBehaviour. It then finds
 * that component on this GameObject and calls its public method targetMethodName with no
 * arguments. A warning is logged at whichever step fails.
 */
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class PBInvoke : MonoBehaviour, IPBListener
{
	public string targetScriptName;
	public string targetMethodName;
	
	public void OnPushButton () {
		// Type.GetType with a bare name searches only the calling assembly and mscorlib.
		var type = Type.GetType(targetScriptName);
		if (type != null) {
			
			if ( typeof(MonoBehaviour).IsAssignableFrom(type) ) {
					var target = gameObject.GetComponent(targetScriptName);
					if (target) {
						var method = type.GetMethod(targetMethodName);
						if (method != null) method.Invoke(target, null);
						else Debug.LogWarning("Tried Invoking invalid method", this);
					} else Debug.LogWarning("Target did not have " + targetScriptName, this);
			}
			else Debug.LogWarning(type + " type found, but was not a MonoBehaviour", this);
		}
		else Debug.LogWarning("Tried Invoking method on invalid script/type", this);
	}
}
