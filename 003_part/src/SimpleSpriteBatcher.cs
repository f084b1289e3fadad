/*
 * Records the child GameObjects of a batch together with their enabled flags, and restores them
 * later. Restoring applies each child, restores its MaterialDecoupler and MeshDecoupler, and then
 * destroys the batcher's own MeshFilter and MeshRenderer. StoreThese must run before a restore.
 * Static helpers test whether a GameObject is batchable and find the first batchable shader in a
 * hierarchy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]

public class SimpleSpriteBatcher : MonoBehaviour
{
    [SerializeField]
    protected List<SimpleSpriteBatcherChild> children;

    public bool combineSubMeshes;
    public bool hasCompiled;

    public SpriteBatcherColorMode colorMode;
    public SpriteBatcherPackingMode packingMode;
    public SpriteBatcherFilterEdge filterEdge;
    public SpriteBatcherMeshMode meshMode;

    public SimpleSpriteBatcher()
    {
        combineSubMeshes = true;
        filterEdge = SpriteBatcherFilterEdge.All;
    }

    public void StoreThese(List<GameObject> gameObjectArray, List<bool> enableArray)
    {
        if (children != null) children.Clear(); else children = new List<SimpleSpriteBatcherChild>();
        // zip pairs objects with flags by position, and destroyed or null objects are dropped.
        foreach (var item in Boo.Lang.Builtins.zip(gameObjectArray, enableArray))
        {
            var e = (object[])item;
            var go = (GameObject)e[0];
            var enabl = (bool)e[1];
            if (go) 
                children.Add(new SimpleSpriteBatcherChild(go, enabl));
        }
    }

    public void RestoreEnDisRenderers()
    {
        // Drains the enumerator so every child is restored in one call.
        using (var percentages = RestoreChildren())
        {
            while (percentages.MoveNext()) { }
        }
    }

    /// <summary>
    /// Yields the fraction done before each child, such as 0, 0.25, 0.5 and 0.75 for four children.
    /// The mesh components are removed and hasCompiled is cleared only after the enumerator runs to
    /// the end.
    /// </summary>
    public IEnumerator<float> RestoreChildren()
    {
        int i=0;
        foreach (SimpleSpriteBatcherChild child in children)
        {
            yield return i/(float)children.Count;
            child.Apply();

            var mf = child.obj.GetComponent<MaterialDecoupler>();
            if (mf) mf.Restore();

            var md = child.obj.GetComponent<MeshDecoupler>();
            if (md) md.Restore();
            ++i;
        }
        DestroyImmediate(GetComponent<MeshFilter>());
        DestroyImmediate(GetComponent<MeshRenderer>());
        hasCompiled = false;
    }

    public static bool HasValidMaterial(GameObject gameObject, bool allowAutotiles)
    {
        // Shader checking is off, so the shader argument is never compared.
        return SimpleSpriteBatcherObjectChecker.GetChildBatchType
        (new Shader(), gameObject, false, allowAutotiles) ==
        SimpleChildBatchType.Main;
    }

    public static Shader FirstValidShader(GameObject callingObject, bool allowAutotiles)
    {
        // The calling object itself is skipped, so only descendants count. Returns null when none
        // qualifies.
        foreach (MeshRenderer comp in callingObject.GetComponentsInChildren(typeof(MeshRenderer)))
        {
            var go = comp.gameObject;
            if (go != callingObject && HasValidMaterial(go, allowAutotiles))
            {
                return comp.sharedMaterial.shader;
            }
        }
        return null;
    }
}
