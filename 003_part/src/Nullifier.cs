/*
 * Sets the charge of any Attractor entering this trigger to chargeToSet.
 */
using System;
using UnityEngine;

[Serializable]
public class Nullifier : MonoBehaviour
{
    public Charge chargeToSet = Charge.Neutral;

    public void OnTriggerEnter(Collider other)
    {
        Attractor attractor = other.GetComponent<Attractor>();
        if ( attractor )
            attractor.SetCharge(chargeToSet);
    }
}
