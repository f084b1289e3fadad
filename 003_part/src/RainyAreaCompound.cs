/*
 * Compound trigger rain zone that switches rain on for IRainAware components entering and off for
 * those leaving. Components that are not IRainAware are ignored.
 */
using System;

using UnityEngine;

[Serializable]
public class RainyAreaCompound : TriggerAreaCompound
{
    public RainyAreaMode mode;

    public override void OnEnter( MonoBehaviour component )
    {
        IRainAware rainAware = null;
        if ( component is IRainAware ) rainAware = component as IRainAware;

        if ( rainAware != null )
        {
            // Audible mode touches only sound, Graphical only visuals, and any other mode both.
            if ( mode != RainyAreaMode.Audible ) rainAware.SetRainyGraphical(true);
            if ( mode != RainyAreaMode.Graphical ) rainAware.SetRainyAudible(true);
        }
    }
    public override void OnEscape( MonoBehaviour component )
    {
        IRainAware rainAware = null;
        if ( component is IRainAware ) rainAware = component as IRainAware;

        if ( rainAware != null )
        {
            if ( mode != RainyAreaMode.Audible ) rainAware.SetRainyGraphical(false);
            if ( mode != RainyAreaMode.Graphical ) rainAware.SetRainyAudible(false);
        }
    }
}
