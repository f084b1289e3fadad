/*
 * Lets code read a shape's vertices as a Vector2 array through one read-only property.
 */
using UnityEngine;

public interface IBoxShaped {
    Vector2[] verts { get; }
}
