/*
 * Logs to the console, with this component as context, when it is enabled and when it is
 * destroyed; Start and Update do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class Debugger : MonoBehaviour {



    public void OnEnable() { Debug.Log("I am turned on", this); }
	
		public void OnDestroy() { Debug.Log("I am become dead", this); }

		public void Start () { }

		public void Update () { }
}
