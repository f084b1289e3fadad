/*
 * Shows and enables the object's renderer and collider for secondsOn, then hides and disables them
 * for secondsOff, and repeats without end.
 */
using System.Collections;
using System;
using UnityEngine;

[Serializable]
public class ExistenceOscillator : MonoBehaviour
{
    public float secondsOn;
    public float secondsOff;
    private MeshRenderer OurRenderer;
    private Collider OurCollider;
    public ExistenceOscillator()
    {
        secondsOn = 3f;
        secondsOff = 2f;
    }
    public void Start()
    {
        // The explicit cast throws if the Renderer is not a MeshRenderer.
        OurRenderer = (MeshRenderer) GetComponent<Renderer>();
        OurCollider = GetComponent<Collider>();
        StartCoroutine(PopIntoExistence());
    }
    public void Update()
    {
    }
    public IEnumerator PopIntoExistence()
    {
        OurRenderer.enabled = true;
        OurCollider.enabled = true;
        yield return new WaitForSeconds(secondsOn);
        // Each coroutine finishes after starting the other one, so only one of the pair runs at a
        // time.
        StartCoroutine(PopOutOfExistence());
    }
    public IEnumerator PopOutOfExistence()
    {
        OurRenderer.enabled = false;
        OurCollider.enabled = false;
        yield return new WaitForSeconds(secondsOff);
        StartCoroutine(PopIntoExistence());
    }
}
