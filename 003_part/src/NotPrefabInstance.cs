/*
 * An empty component that also runs in edit mode. Its Awake and Update do nothing.
 */
using System;

using UnityEngine;

[ExecuteInEditMode]
[Serializable]
public class NotPrefabInstance : MonoBehaviour {

    public void Awake()
    {
    }

    public void Update()
    {
    }
}
