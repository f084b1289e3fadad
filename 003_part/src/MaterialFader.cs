/*
 * Applies the public alpha to the colour of every material on child mesh renderers, but only in
 * frames where alpha has changed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class MaterialFader : MonoBehaviour {

    public float alpha = 1;
    /// <summary>
    /// Starts at 1, so an alpha of 1 is not written until the value changes.
    /// </summary>
    private float oldAlpha = 1;

    private Material[] materials;

    public void Awake () {
        var collected = new List<Material>();
        // Reading materials gives per-renderer copies, so fading leaves shared material assets
        // unchanged.
        foreach (MeshRenderer m in GetComponentsInChildren<MeshRenderer>())
            foreach (Material material in m.materials)
                collected.Add(material);
        materials = collected.ToArray();
    }

    public void Update () {
        if ( oldAlpha != alpha) {
            oldAlpha = alpha;
            for ( int i = 0; i < materials.Length; i++) {
                Color color = materials[i].color;
                color.a = alpha;
                materials[i].color = color;
            }
        }
    }
}
