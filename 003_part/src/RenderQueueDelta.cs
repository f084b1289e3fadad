/*
 * Shifts this renderer's material render queue by delta on Awake. Reading renderer.material
 * creates a per-object copy, which OnDestroy releases.
 */
using System;

using UnityEngine;

[Serializable]
public class RenderQueueDelta : MonoBehaviour
{
    public int delta;

    public void Awake()
    {
        if ( delta != 0 )
        	renderer.material.renderQueue = renderer.material.renderQueue + delta;
    }
    
    public void OnDestroy(){
		DestroyImmediate(renderer.material);
    }
}
