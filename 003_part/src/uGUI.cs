using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class TeslaGUILookup {
    // get the parent of the menu element
    public static MenuSet GetParent(MenuSet child) {
        // Any menu not listed here, MainSet included, maps back to MainSet, so MainSet is the root
        // of the menu tree.
        return child == MenuSet.MainSet ? MenuSet.MainSet : 
               (child == MenuSet.OptionSet ? MenuSet.MainSet :
                (new MenuSet[]{ MenuSet.ControlSet, MenuSet.GraphicSet, MenuSet.AudioSet }.Contains(child) ?MenuSet.OptionSet:
                (child == MenuSet.OverWrite ? MenuSet.SlotSet : MenuSet.MainSet
                )));
    }
}




[System.Serializable]

public class TeslaGUIOther : TeslaGUIElement {
    public bool isEmptyFlipDownPlate = false;
    // this is what tells the button to behave differently with respect to the root class
    public SpecialElement specialType = SpecialElement.None;
    public void Start() {
    }
    public void Update() {
    }
    public override float OnMouseOver() {
        return 0;
    }
    public override float OnMouseOverEnd(bool clicked) {
        return 0;
    }
}



[System.Serializable]
// root class for the selection box (arrow UI for changing graphics settings / others)
public class TeslaGUISelectionBox : TeslaGUIButton {
    // reasons to need both things: there are two arrows
    // TeslaGUISelectionBox is the center element
    public TeslaGUIElement leftButton;
    public TeslaGUIElement rightButton;

    /// <summary>
    /// Returns the longer of the two arrow flip-out times, so a caller that waits this long sees
    /// both arrows finish.
    /// </summary>
    public float SelectorsOut() {
        float a = leftButton.OnFlipOut(false);
        float b = rightButton.OnFlipOut(false);
        float ret = a;
        if (b > a) ret = b;
        return ret;
    }
    /// <summary>
    /// Waiting on the longer of the two arrow flip-in times lets both animations complete.
    /// </summary>
    public float SelectorsInn() {
        float a = leftButton.OnFlipIn();
        float b = rightButton.OnFlipIn();
        float ret = a;
        if (b > a) ret = b;
        return ret;
    }
    public override float OnFlipIn() {
        float ret = 0;
        // With noAnimations set, no sound or animation plays and 0 is returned, so callers do not
        // wait.
        if (!noAnimations) {
            SoundConfig.play(audioSources.GetIdle(), localSoundConfig.flippedIn, SoundPriority.Menu);
            ourAnims.PlayAnimation(FlipInAnimation);
            // The center mesh is switched on and both arrow meshes off while the flip-in plays.
            SetMeshTo(true); leftButton.SetMeshTo(false); rightButton.SetMeshTo(false);
            // The returned length lets the caller wait until the flip-in animation ends.
            ret = regularAnims[FlipInAnimation].length;
        }
    return ret;
	}
}



[System.Serializable]
// slider bar is what the "click to fill" things in the menu do it's a slider.
public class TeslaGUISlider : MonoBehaviour {
    public TeslaGUISlider() {
    }
    public void Start() {
    }
    public void Update() {
		
	}
}

public static class Math {
	// ignore math this is *mostly* just to avoid malloc (fixedpoint things are nice too)

    [System.Serializable, System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    private struct FloatIntUnion {
        [System.Runtime.InteropServices.FieldOffset(0)]
        public float f;
        [System.Runtime.InteropServices.FieldOffset(0)]
        public int tmp;
    }

    public static float Frsqrte(float z) {
        // Zero returns 0 directly instead of going through the bit estimate.
        if (z == 0) return 0;
        FloatIntUnion u = default(FloatIntUnion);
        u.tmp = 0;
        float xhalf = 0.5f * z;
        u.f = z;
        // The bit trick needs a positive z. A negative z gives a meaningless result, and checked()
        // turns an int overflow in the subtraction into an OverflowException.
        u.tmp = checked(0x5f375a86 - (u.tmp >> 1));
        // One Newton step refines the estimate of 1/sqrt(z). Multiplying by z then gives sqrt(z),
        // so Frsqrte(4) returns about 2.
        u.f *= (1.5f - xhalf * u.f * u.f);
        return u.f*z;
    }


    public static float Frsqrte2(float z) {
        if (z == 0) return 0;
        FloatIntUnion u = default(FloatIntUnion);
        u.tmp = 0;
        float xhalf = 0.5f * z;
        u.f = z;
        u.tmp = checked(0x5f375a86 - (u.tmp >> 1));
        u.f *= (1.5f - xhalf * u.f * u.f);
        // A second Newton step gives a more accurate result than Frsqrte at the cost of one more
        // multiply chain.
        u.f *= (1.5f - xhalf * u.f * u.f); // iterative converge
        return u.f*z;
    }
    public static double Pow(double x, double y) { return System.Math.Pow(x, y); } // the Math.Pow calls mean System.Math
}


public static class MathOfIntersection {

    /// <summary>
    /// result and current are static and shared by every caller. Each call overwrites them, so
    /// calls must not overlap and callers must read result before the next clip.
    /// </summary>
    static System.Collections.Generic.List<Vector2> result = new System.Collections.Generic.List<Vector2>();
    static System.Collections.Generic.List<Vector2> current = new System.Collections.Generic.List<Vector2>(); // very internal double buffer (10s)

    /// <summary>
    /// The sign shows which side of v1 that v2 lies on. For example, Cross2D((1,0),(0,1)) is 1 and
    /// Cross2D((0,1),(1,0)) is -1.
    /// </summary>
    public static float Cross2D(Vector2 v1, Vector2 v2) {
        return ((v1.x * v2.y) - (v1.y * v2.x));
    }
    public static Vector2 ComputeIntersection(Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4) {
        // den is zero when the two lines are parallel. The division then gives Infinity or NaN
        // rather than throwing.
        float den = ((v1.x - v2.x) * (v3.y - v4.y) - (v1.y - v2.y) * (v3.x - v4.x));
        float t1 = (v1.x * v2.y - v1.y * v2.x);
        float t2 = (v3.x * v4.y - v3.y * v4.x);
        return new Vector2(((t1 * (v3.x - v4.x)) - ((v1.x - v2.x) * t2)) / den,
                           ((t1 * (v3.y - v4.y)) - ((v1.y - v2.y) * t2)) / den);
    }
    public static void SutherlandHodgmanEdgesToResult(
            Vector2[] local,
            IEnumerator<Vector2> remote) {
        result.Clear();

        // copy the remote
        try {
            while (remote.MoveNext()) {
                result.Add(remote.Current);
            }
        } finally {
            remote.Dispose();
        }

        // shape v
        Vector2 v2 = local[local.Length - 1];
        for (int i = 0; i < local.Length; ++i) {
            // We copy the result to current
            current.Clear();
            current.AddRange(result);
            result.Clear();
            Vector2 e = local[i] - v2;

            // Once a clip edge removes every point, no later edge can add one back, so the loop
            // stops with result left empty.
            if (current.Count == 0)
                {
                    result.Clear();
                    break;
                }

                    // Keep track of the prev element in "current" list to calculate
                    // if we cross the clip boundary. Also, few functions need the prev
                    // element, so this is needed. Initalize prev element to last point
                    // of "current" list.
                    Vector2 v1 = current[current.Count - 1];

                    // e and r are two vectors formed by forming vectors from
                    // v1 and v2 (the current edge). Which is used to check if a
                    // point is inside or outside.
                    var r = v1 - v2;
                    // prev is taken from the last point of current, so the edge from the last
                    // vertex back to the first is also tested against this clip edge.
                    bool prev = Cross2D(e, r) < 0;
            foreach (var v3 in current) {
                // r is vector formed by current point and previous v2.
                Vector2 s = v3 - v2;

                // Cross product to see if point is inside or outside the clip edge.
                // Outside the clip edge is treated as negative and hence < 0 is checked.
                // Cross product is also 0 when both points are inside.
                bool inside = (Cross2D(e, s) < 0); // isInside: line formed by v1 and v2

                if (inside) {

                    // If point is inside, check  if previous point is outside
                    // if it is outside, calculate the intersecting point using
                    // ComputeIntersection and add it to final list
                    if (!prev)
                        result.Add(ComputeIntersection(v2, local[i], v1, v3));

                    // Also the point is inside, so add it in the final list
                    result.Add(v3);

                } else if (prev)

                    // If not inside, check if prev point is not inside
                    // if prev point is not inside, find the intersecting point and
                    // add it to final list.
                    result.Add(ComputeIntersection(v2, local[i], v1, v3));
                // now for the next run through the loop set this point
                // as previous point.
                v1 = v3;
                r = s; // save calc
                prev = inside; // saves two cross products
            }

            // Make the current count vertex as the new v2 and start checking for next
            // line segment of the clip polygon.
            v2 = local[i];
        }
    }


    // for binding
    public static IEnumerator<Vector2> SutherlandHodgmanEdges(
            Vector2[] local,
            IEnumerator<Vector2> remote) {
        SutherlandHodgmanEdgesToResult(local, remote);
        // result is a shared static list, so this yields the clipped points lazily. Another clip
        // run before the enumeration ends overwrites what is still being yielded.
        foreach (var e in result) {
            yield return e;
        }
    }

    public static void SutherlandHodgmanEdgesToResult(
            Vector3[] local,
            IEnumerator<Vector2> remote) {
        result.Clear();

        // copy the remote
        try {
            while (remote.MoveNext()) {
                result.Add(remote.Current);
            }
        } finally {
            remote.Dispose();
        }

        // shape v
        var v2 = local[local.Length - 1];
        for (int i = 0; i < local.Length; ++i) {
            // We copy the result to current
            current.Clear();
            current.AddRange(result);
            result.Clear();
            var e = local[i] - v2;

            if (current.Count == 0)
                {
                    result.Clear();
                    break;
                }

                    // Keep track of the prev element in "current" list to calculate
                    // if we cross the clip boundary. Also, few functions need the prev
                    // element, so this is needed. Initalize prev element to last point
                    // of "current" list.
                    Vector2 v1 = current[current.Count - 1];

                    // e and r are two vectors formed by forming vectors from
                    // v1 and v2 (the current edge). Which is used to check if a
                    // point is inside or outside.
                    var r = v1 - (Vector2)v2;
                    bool prev = Cross2D(e, r) < 0;
            foreach (var v3 in current) {
                // r is vector formed by current point and previous v2.
                var s = v3 - (Vector2)v2;

                // Cross product to see if point is inside or outside the clip edge.
                // Outside the clip edge is treated as negative and hence < 0 is checked.
                // Cross product is also 0 when both points are inside.
                bool inside = (Cross2D(e, s) < 0); // isInside: line formed by v1 and v2

                if (inside) {

                    // If point is inside, check  if previous point is outside
                    // if it is outside, calculate the intersecting point using
                    // ComputeIntersection and add it to final list
                    if (!prev)
                        result.Add(ComputeIntersection(v2, local[i], v1, v3));

                    // Also the point is inside, so add it in the final list
                    result.Add(v3);

                } else if (prev)

                    // If not inside, check if prev point is not inside
                    // if prev point is not inside, find the intersecting point and
                    // add it to final list.
                    result.Add(ComputeIntersection(v2, local[i], v1, v3));
                // now for the next run through the loop set this point
                // as previous point.
                v1 = v3;
                r = s; // save calc
                prev = inside; // saves two cross products
            }

            // Make the current count vertex as the new v2 and start checking for next
            // line segment of the clip polygon.
            v2 = local[i];
        }
    }

    // for binding
    public static IEnumerator<Vector2> SutherlandHodgmanEdges(
            Vector3[] local,
            IEnumerator<Vector2> remote) {
        SutherlandHodgmanEdgesToResult(local, remote);
        // The same shared-list caveat applies: the yielded points live in the static result list.
        foreach (var e in result) {
            yield return e;
        }
    }

    public static bool HasIntersection(Vector2[] local, IEnumerator<Vector2> remote) {
        SutherlandHodgmanEdgesToResult(local, remote);
        // A non-empty clip result means the two shapes overlap by more than a shared edge or
        // point.
        return result.Count != 0;
    }
}
