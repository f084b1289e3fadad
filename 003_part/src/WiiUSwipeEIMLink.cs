/*
 * Holds a swipe direction and touch state; canTouch starts true, and TouchCooldown sets it true
 * again after 0.1 seconds through TimeDelayFramework.
 */
using UnityEngine;

[System.Serializable]
public class WiiUSwipeEIMLink:MonoBehaviour
{

    public WiiUSwipeEIMLink()
    {
        canTouch = true;
    }

    [System.Serializable]
    public enum SwipeDirection
    {
        UpDown,
        LeftRight
    };

    public SwipeDirection swipeDirection;
    EaseInMovement mover;
    Vector2 oldPosition;
    bool wasTouching;
    bool canTouch;

    public void Awake()
    {

    }
    public void Update()
    {
    }

    public void TouchCooldown()
    {
        TimeDelayFramework.Add(0.1f, new CompilerGenerated.ActionCallable(() =>
        {
            canTouch = true;
        }));
    }

}
