/*
 * Adds no members to Glow; it is only a separate component type.
 */
using System;
using UnityEngine;

[Serializable]
public class CircularGlow : Glow {
}
