/*
 * Tracks the ContactAwareBody objects touching this surface through collision enter and exit
 * events. When the surface is disabled, it calls OnCollisionDisable on each remaining body.
 * OnSceneEnter clears the list so that contacts from an earlier scene are not reported.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DestroyableWalkableSurface : SceneBehaviour
{
    protected List<ContactAwareBody> neighbours;

    public DestroyableWalkableSurface()
    {
        neighbours = new List<ContactAwareBody>();
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Objects without a ContactAwareBody are ignored. Repeated entries are kept, and each exit
        // removes one of them.
        ContactAwareBody cab = (ContactAwareBody)collision.gameObject.GetComponent(typeof(ContactAwareBody));

        if (cab)
            neighbours.Add(cab);
    }

    public void OnCollisionExit(Collision collision)
    {
        ContactAwareBody cab = (ContactAwareBody)collision.gameObject.GetComponent(typeof(ContactAwareBody));

        if (cab)
            neighbours.Remove(cab);
    }

    public void OnDisable()
    {
        // Notify abandoned neighbours that their contact is over.
        foreach (ContactAwareBody neighbour in neighbours)
        {
            if (neighbour)
                neighbour.OnCollisionDisable(this.gameObject);
        }
    }

    public override void OnSceneEnter()
    {
        base.OnSceneEnter();

        // Clear the memory of contacts.
        neighbours.Clear();
    }
}
