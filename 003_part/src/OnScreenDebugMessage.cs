/*
 * Serializable pair of a message string and an end time.
 */
using System;

[Serializable]
public class OnScreenDebugMessage {
    public string message;
    public float endTime;
}
