/*
 * Turns every direct child of this object on or off to follow whether the parent is active in the
 * hierarchy and has an enabled Renderer. Awake caches the parent and its renderer and records the
 * starting state. LateUpdate then changes the children only when that state flips, so a parent
 * that starts hidden does not deactivate them at startup.
 */
using System;
using UnityEngine;

[Serializable]
public class ActiveWhenParentRenders : MonoBehaviour
{
    private GameObject localParentGameObject;
    private Renderer localParentRenderer;

    private bool activePreviousFrame;

    public void Awake ()
    {
        localParentGameObject = this.transform.parent.gameObject;
        localParentRenderer = localParentGameObject.GetComponent<Renderer>();
        activePreviousFrame = ParentIsActive();
    }

    public void LateUpdate ()
    {
        bool res = ParentIsActive();
        if (activePreviousFrame && !res) {
            foreach (Transform child in this.transform) {
                child.gameObject.SetActive(false);
            }
        } else if (!activePreviousFrame && res) {
            foreach (Transform child in this.transform) {
                child.gameObject.SetActive(true);
            }
        }
        activePreviousFrame = res;
    }

    public bool ParentIsActive()
    {
        // A parent with no Renderer component counts as not rendering.
        return localParentGameObject.activeInHierarchy && localParentRenderer && localParentRenderer.enabled;
    }
}
