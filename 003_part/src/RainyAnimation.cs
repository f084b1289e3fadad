/*
 * As an IRainAware receiver, enables its exSprite only while rain graphics are on and ignores rain
 * sound changes.
 */
using System;

using UnityEngine;

[Serializable]
public class RainyAnimation : MonoBehaviour, IRainAware
{
    private exSprite sprite;

    public void Awake()
    {
        sprite = GetComponent<exSprite>();
    }

    public void SetRainyGraphical(bool r)
    {
        if ( sprite ) sprite.enabled = r;
    }
 
    public void SetRainyAudible(bool rainy)
    {
    }
}
