/*
 * Each time the component is enabled, it adds a FixedJoint with a break force of 1.5 if the object
 * has none; a broken joint is destroyed by Unity.
 */
using System;
using UnityEngine;

[Serializable]
public class FixedJointReplacer : MonoBehaviour
{
    public FixedJointReplacer()
    {
    }

    public void OnEnable()
    {
        this.Reconnect();
    }

    public void Reconnect()
    {
        if (!this.gameObject.GetComponent(typeof(FixedJoint)))
        {
            FixedJoint j = (FixedJoint)this.gameObject.AddComponent(typeof(FixedJoint));
            j.breakForce = 1.5f;
        }
    }
}
