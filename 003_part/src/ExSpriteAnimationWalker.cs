/*
 * A hidden sprite becomes visible through OnPushButton, and each WalkRight call moves the object
 * by delta, plays the named animation and commits its current frame to the sprite. The first call,
 * while cycles still equals its starting value, also forwards the push to every IPBListener
 * component on startTarget. Once cycles drops below 1, the sprite is hidden again and no more
 * steps are taken. OnSceneEnter restores the starting position and cycle count so the walk can
 * repeat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ExSpriteAnimationWalker : SceneBehaviour, IPBListener
{
    public string animationName;
    public int cycles;
    public Vector2 delta;
    public GameObject startTarget;
    private List<IPBListener> listeners = new List<IPBListener>();
    private exSpriteAnimation animations;
    private exSprite sprite;
    private Vector3 originalPosition;
    private int originalCycles;
    public void Awake()
    {
        // startTarget must be assigned before Awake; its listeners are collected only once, here.
        foreach (MonoBehaviour behaviour in startTarget.GetComponents<MonoBehaviour>())
            if (behaviour is IPBListener) listeners.Add(behaviour as IPBListener);
        animations = GetComponent<exSpriteAnimation>();
        sprite = GetComponent<exSprite>();
        sprite.enabled = false;
        originalPosition = transform.position;
        originalCycles = cycles;
    }
    public override void OnPushButton() { sprite.enabled = true; }
    public override void OnSceneEnter()
    {
        base.OnSceneEnter();
        transform.position = originalPosition;
        cycles = originalCycles;
    }
    public void WalkRight()
    {
        // Listeners are notified only while no step has been taken yet, so they fire once per
        // walk.
        if (cycles == originalCycles)
        {
            foreach (IPBListener listener in listeners) if (listener != null) listener.OnPushButton();
        }
        else if (cycles < 1) { sprite.enabled = false; return; }
        transform.position = transform.position + (Vector3) delta;
        animations.Play(animationName);
        exSpriteAnimClip.FrameInfo info = animations.GetCurFrameInfo();
        sprite.SetSprite(info.atlas, info.index, false);
        sprite.Commit();
        --cycles;
    }
}
