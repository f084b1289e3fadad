/*
 * Keeps the texture tiling of the ring and swirl materials in step with the object's local scale,
 * both in the editor and in play. Outside play mode, Awake first gives each renderer a material of
 * its own, caches those materials and applies the tiling. The hidden serialized old* fields record
 * the counts, scale and factors last applied, and the accessors expose them, so code outside this
 * class can call the matching Rebuild method when one of them changes. UpdateMaterials works only
 * on the cached arrays, so the caches must be built before it runs.
 */
using UnityEngine;
using System;
using Boo.Lang;
using System.Collections.Generic;

[Serializable]
[ExecuteInEditMode]
public class FieldScale : MonoBehaviour
{
    public GameObject[] rings = new GameObject[]{};
    public GameObject[] swirls = new GameObject[]{};
    public FieldTiling ringsXTiling;
    public FieldTiling ringsYTiling;
    public FieldTiling swirlsXTiling;
    public FieldTiling swirlsYTiling;
    public Vector2 ringsMultiFactor = new Vector2(1, 1);
    public Vector2 swirlsMultiFactor = new Vector2(1, 1);
    private Material[] ringsMats;
    private Material[] swirlsMats;
    
    /// <summary>
    /// Shared by every FieldScale; a material already in it has been claimed, so any later renderer
    /// using it gets its own copy.
    /// </summary>
    [NonSerialized] private static Dictionary<Material, bool> ownedMaterials = new Dictionary<Material, bool>();
    
    /// <summary>
    /// These snapshots of the last applied values are serialized but hidden from the inspector.
    /// </summary>
    [HideInInspector][SerializeField]
    private int oldRingCount;
    [HideInInspector][SerializeField]
    private int oldSwirlCount;
    [HideInInspector][SerializeField]
    private Vector3 oldLocalScale;
    [HideInInspector][SerializeField]
    private Vector2 oldRingsMultiFactor;
    [HideInInspector][SerializeField]
    private Vector2 oldSwirlsMultiFactor;
    
    // publicly accessible stuff for editor purposes
    public int RingCount() { return oldRingCount; }
    public int SwirlCount() { return oldSwirlCount; }
    public Vector3 AppliedLocalScale() { return oldLocalScale; }
    public Vector2 RingsMultiFactor() { return oldRingsMultiFactor; }
    public Vector2 SwirlsMultiFactor() { return oldSwirlsMultiFactor; }

    public void Awake()
    {
        // Runs only in the editor outside play mode, where ExecuteInEditMode makes Awake run.
        if (!Application.isPlaying)
        {
            DuplicateMaterials();
            RebuildRingMaterialCaches();
            RebuildSwirlMaterialCaches();
            UpdateMaterials();
        }
    }
    
    // duplicate the current materials of the rings and the swirls, and apply them as unique material
    public void DuplicateMaterials()
    {
        DuplicateMaterials(rings);
        DuplicateMaterials(swirls);
    }
    /// <summary>
    /// The first renderer seen with a material claims it as is; each later one sharing it gets a
    /// new copy. For example, two rings using M end up with M and M'. Running this again on the
    /// same objects copies their materials again, since those are already in the dictionary.
    /// </summary>
    public void DuplicateMaterials(GameObject[] gameObjects)
    {
        foreach (GameObject gameObject in gameObjects)
        {
            Renderer renderer = gameObject.GetComponent<Renderer>();
            Material material = renderer.sharedMaterial;
            if (ownedMaterials.ContainsKey(material))
            {
                Material mat = new Material(material);
                ownedMaterials[mat] = true;
                renderer.sharedMaterial = mat;
            }
            else ownedMaterials[material] = true;
        }
    }
    public void DuplicateAssetMaterials(Func<Material, bool> isAsset)
    {
        DuplicateAssetMaterials(rings, isAsset);
        DuplicateAssetMaterials(swirls, isAsset);
    }
    /// <summary>
    /// Only materials that the predicate reports as assets are copied and recorded; all others are
    /// left as they are and not added to the dictionary.
    /// </summary>
    public void DuplicateAssetMaterials(GameObject[] gameObjects, Func<Material, bool> isAsset)
    {
        foreach (GameObject gameObject in gameObjects)
        {
            Renderer renderer = gameObject.GetComponent<Renderer>();
            Material material = renderer.sharedMaterial;
            if (isAsset(material))
            {
                Material mat = new Material(material);
                ownedMaterials[mat] = true;
                renderer.sharedMaterial = mat;
            }
        }
    }
    
    /// <summary>
    /// Entries whose object has no Renderer stay null in the cache.
    /// </summary>
    public void RebuildRingMaterialCaches()
    {
        oldRingCount = rings.Length;
        int i;
        ringsMats = new Material[oldRingCount];
        for (i = 0; i < oldRingCount; ++i)
        {
            Renderer renderer = rings[i].GetComponent<Renderer>();
            if (renderer) ringsMats[i] = renderer.sharedMaterial;
        }
    }

    public void RebuildSwirlMaterialCaches()
    {
        oldSwirlCount = swirls.Length;
        int i;
        swirlsMats = new Material[oldSwirlCount];
        for (i = 0; i < oldSwirlCount; ++i)
        {
            Renderer renderer = swirls[i].GetComponent<Renderer>();
            if (renderer) swirlsMats[i] = renderer.sharedMaterial;
        }
    }
    /// <summary>
    /// Each Rebuild method records the current value first, then reapplies all tiling.
    /// </summary>
    public void RebuildFromLocalScale()
    {
        oldLocalScale = transform.localScale;
        UpdateMaterials();
    }
    
    public void RebuildRingsMultiFactor()
    {
        oldRingsMultiFactor = ringsMultiFactor;
        UpdateMaterials();
    }
    public void RebuildSwirlsMultiFactor()
    {
        oldSwirlsMultiFactor = swirlsMultiFactor;
        UpdateMaterials();
    }

    // apply current local scale to materials
    public void UpdateMaterials()
    {
        if (ringsXTiling == FieldTiling.Proportional)
        {
            for (int i = 0; i < ringsMats.Length; ++i )
            {
                ringsMats[i].mainTextureScale = new Vector2(transform.localScale.x * ringsMultiFactor.x, ringsMats[i].mainTextureScale.y);
            }
        }
        else if (ringsXTiling == FieldTiling.InverseProportional)
        {
            for (int i = 0; i < ringsMats.Length; ++i)
            {
                ringsMats[i].mainTextureScale = new Vector2(1/transform.localScale.x * ringsMultiFactor.x, ringsMats[i].mainTextureScale.y);
            }
        }
        if (swirlsXTiling == FieldTiling.Proportional)
        {
            for (int i = 0; i < swirlsMats.Length; ++i)
            {
                swirlsMats[i].mainTextureScale = new Vector2(transform.localScale.x * swirlsMultiFactor.x, swirlsMats[i].mainTextureScale.y);
            }
        }
        else if (swirlsXTiling == FieldTiling.InverseProportional)
        {
            for (int i = 0; i < swirlsMats.Length; ++i)
            {
                swirlsMats[i].mainTextureScale = new Vector2(1 / transform.localScale.x * swirlsMultiFactor.x, swirlsMats[i].mainTextureScale.y);
            }
        }
        if (ringsYTiling == FieldTiling.Proportional)
        {
            for (int i = 0; i < ringsMats.Length; ++i)
            {
                ringsMats[i].mainTextureScale = new Vector2(ringsMats[i].mainTextureScale.x, transform.localScale.y * ringsMultiFactor.y);
            }
        }
        else if (ringsYTiling == FieldTiling.InverseProportional)
        {
            for (int i = 0; i < ringsMats.Length; ++i)
            {
                ringsMats[i].mainTextureScale = new Vector2(ringsMats[i].mainTextureScale.x, 1 / transform.localScale.y * ringsMultiFactor.y);
            }
        }
        if (swirlsYTiling == FieldTiling.Proportional)
        {
            for (int i = 0; i < swirlsMats.Length; ++i)
            {
                swirlsMats[i].mainTextureScale = new Vector2(swirlsMats[i].mainTextureScale.x, transform.localScale.y * swirlsMultiFactor.y);
            }
        }
        else if (swirlsYTiling == FieldTiling.InverseProportional)
        {
            for (int i = 0; i < swirlsMats.Length; ++i)
            {
                swirlsMats[i].mainTextureScale = new Vector2(swirlsMats[i].mainTextureScale.x, 1 / transform.localScale.y * swirlsMultiFactor.y);
            }
        }
    }
}
