/*
 * Static geometry helpers that turn charges, rectangles and polygon overlaps into attraction
 * values for magnets. A rectangle gives a logarithmic field built from its corner distances
 * (AttractionOfBody), and a point gives an inverse-square field. Overlapping polygons give a
 * LocatedForce holding the overlap's centroid and signed area. The overlap path clips remote
 * against local through MathOfIntersection, gathers the clipped vertices into one shared static
 * list, and reduces them to a centroid and an area.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[System.Serializable]
public struct LocatedForce{
    public Vector2 location;
    public float force;
    public LocatedForce(Vector2 l, float f){
        location = l;
        force = f;
    }
}

public static class MathOfMagnets{
    static float sqrtLowMargin;
    public const int numDirections = 2 * 2;
    public const int Top = 0;
    public const int Left = 1;
    public const int Right = 2;
    public const int Bottom = 3;
    /// <summary>
    /// Shared scratch list that every AttractionOfIntersection call clears and refills, so a result
    /// must be read before the next call.
    /// </summary>
    static List<Vector2> _iRes = new List<Vector2>();

    /// <summary>
    /// Gives 0 when either charge is neutral, 1 for unlike charges and -1 for like ones.
    /// </summary>
    public static float ChargeFactor(Charge a, Charge b){
        return a == Charge.Neutral || b == Charge.Neutral ? 0 :
               a != b ? 1 :
               -1;
    }        
    public static Charge ChargeWith(Charge affected, Charge source){
        return source;
    }


    /// <summary>
    /// Offset from point to the rectangle's bottom-left corner; e.g. center (0,0), dimensions
    /// (2,4), point (1,1) gives (-2,-3).
    /// </summary>
    public static Vector2 _relativeBottomLeft(Vector2 point, Vector2 center, Vector2 dimensions){
        return new Vector2(center.x - dimensions.x/2 - point.x, center.y - dimensions.y/2 - point.y);
    }
    public static Vector2 _relativeTopRight(Vector2 point, Vector2 center, Vector2 dimensions){
        return new Vector2(center.x + dimensions.x/2 - point.x, center.y + dimensions.y/2 - point.y);
    }
    /// <summary>
    /// Returns a + abRoot, where abRoot is sqrt(a²+b²), unless a is negative and b lies strictly
    /// within -a/10 of zero; then it returns b²/(-2a), which avoids subtracting two nearly equal
    /// numbers. E.g. a=-10, b=0.5 gives 0.25/20 = 0.0125, against the exact 0.01249.
    /// </summary>
    public static float APlusABMagnitude(ref float a,ref float b, ref float abRoot){
        sqrtLowMargin = -a/10;
        return a >= 0 || -sqrtLowMargin >= b || b >= sqrtLowMargin ? a + abRoot :
               b*b/(-2*a);
    }
    public static Vector2 AttractionOfBody(Vector2 point, Vector2 center, Vector2 dimensions){
        Vector2 bl = _relativeBottomLeft(point, center, dimensions);
        Vector2 tr = _relativeTopRight(point, center, dimensions);
        // The four roots are the distances from point to each corner, reused as abRoot below.
        float mbl = Mathf.Sqrt(bl.x*bl.x + bl.y*bl.y);
        float mbr = Mathf.Sqrt(bl.x*bl.x + tr.y*tr.y);
        float mtl = Mathf.Sqrt(tr.x*tr.x + bl.y*bl.y);
        float mtr = Mathf.Sqrt(tr.x*tr.x + tr.y*tr.y);
        float top  = APlusABMagnitude(ref tr.y, ref bl.x, ref mbr)*APlusABMagnitude(ref bl.y, ref tr.x, ref mtl);
        float bottom  = APlusABMagnitude(ref bl.y, ref bl.x, ref mbl)*APlusABMagnitude(ref tr.y, ref tr.x, ref mtr);
        float right  = APlusABMagnitude(ref tr.x, ref bl.y, ref mtl)*APlusABMagnitude(ref bl.x, ref tr.y, ref mbr) ;
        float left  = APlusABMagnitude(ref bl.x, ref bl.y, ref mbl)*APlusABMagnitude(ref tr.x, ref tr.y, ref mtr);
        // h is log10 of the top/bottom product ratio and v of right/left, so each is 0 when its
        // pair balances.
        float h = Mathf.Log10(top/bottom);
        float v = Mathf.Log10(right/left);
        return new Vector2(h, v);
    }
    public static float AttractionStrengthOfBody(Vector2 point, Vector2 center, Vector2 dimensions){
        return AttractionOfBody(point,  center,  dimensions).magnitude;                             
    }
    /// <summary>
    /// Samples the strength of a body centred at the origin at two axis points, just beyond its
    /// left and bottom edges by margin, and keeps the larger. E.g. dimensions (2,4), margin (1,1)
    /// samples (-2,0) and (0,-3).
    /// </summary>
    public static float StrongestAttractionStrengthNearBody(Vector2 dimensions, Vector2 margin){
        Vector2 v = dimensions/2 + margin;
        Vector2 vbl = new Vector2(-v.x, 0);
        Vector2 vbr = new Vector2(0, -v.y);
        return Mathf.Max(AttractionStrengthOfBody(vbl, Vector2.zero, dimensions), AttractionStrengthOfBody(vbr, Vector2.zero, dimensions));
    }

    // point, point
    public static Vector2 AttractionOfPoint(Vector2 a, Vector2 b){
        // c/|c|³ points from a to b with magnitude 1/|c|².
        Vector2 c = b - a;
        return c/(float)(Math.Pow(c.magnitude,3));
    }
    /// <summary>
    /// Matches the magnitude of AttractionOfPoint at this distance; e.g. 2 gives 0.25.
    /// </summary>
    public static float StrongestAttractionStrengthNearPoint(float minimal_distance){
        return 1f/(float)(Math.Pow(minimal_distance,2));
    }

    public static LocatedForce AttractionOfRectilinearIntersection(Vector2[] local, List<Vector2> remote){        
        // local[0] and local[2] are read as the minimum and maximum corners of an axis-aligned
        // rectangle.
        float x = local[0].x;
        float y = local[0].y;
        float X = local[2].x;
        float Y = local[2].y;
        // aO[i] stays true only if every remote point lies beyond side i, indexed as Top, Left,
        // Right, Bottom; aI[i] stays true only if every point lies inside that side.
        bool[] aO = {true, true, true, true};
        bool[] aI = {true, true, true, true};
        foreach(Vector2 p in remote){
            aO[0] = aO[0] && p.y > Y;
            aI[0] = aI[0] && p.y < Y;
            aO[1] = aO[1] && p.x < x;
            aI[1] = aI[1] && p.x > x;
            aO[2] = aO[2] && p.x > X;
            aI[2] = aI[2] && p.x < X;
            aO[3] = aO[3] && p.y < y;
            aI[3] = aI[3] && p.y > y;
        }
        // All remote points beyond one side means no overlap.
        if(Array.IndexOf(aO, true) >= 0)
            return new LocatedForce(Vector2.zero, 0);
        // Cross of the two edges meeting at remote[1]; it is returned only when remote lies fully
        // inside, together with the mean of its first four points, so that case needs at least
        // four points.
        float force = MathOfIntersection.Cross2D(remote[0] - remote[1],remote[2] - remote[1]);
        return Array.IndexOf(aI, false) >= 0 ?
                AttractionOfIntersection(local, (remote as IEnumerable<Vector2>).GetEnumerator()) :
                new LocatedForce((remote[0] + remote[1] + remote[2] + remote[3])/4, force);
    }

    public static LocatedForce AttractionOfIntersection(Vector2[] local, IEnumerable<Vector2> remote){
        return AttractionOfIntersection(local, remote.GetEnumerator());
    }
    public static LocatedForce AttractionOfIntersection(Vector2[] local, IEnumerator<Vector2> remote){
        _iRes.Clear();
        using(IEnumerator<Vector2> edges = MathOfIntersection.SutherlandHodgmanEdges(local, remote)){
            while(edges.MoveNext()){_iRes.Add(edges.Current);}
        }
        if(_iRes.Count == 0)
            return new LocatedForce(Vector2.zero, 0);
        Vector2 c = Vector2.zero;
        // The mean vertex c is the fan centre, so each edge forms a triangle with c.
        foreach(Vector2 v in _iRes){c+=v;}
        c/=(float)_iRes.Count;
        float a = 0;
        Vector2 g = Vector2.zero;
        Vector2 p1 = _iRes[_iRes.Count-1];
        Vector2 p0 = p1 - c;
        foreach(Vector2 p2 in _iRes){
            Vector2 p3 = p2-c;
            // cross is twice the signed area of triangle (c, p1, p2), whose centroid is
            // (c+p1+p2)/3, so g/(3a) below is the area-weighted centroid and a/2 is the polygon's
            // signed area.
            float cross = MathOfIntersection.Cross2D(p3, p0);
            a+=cross;
            g+= cross*(p2+c+p1);
            p1 = p2;
            p0 = p3;
        }
        g/=3*a;
        a/=2;
        return new LocatedForce(g,a);
    }
    /// <summary>
    /// Same reduction as the Vector2 overload, with the clip polygon given as Vector3.
    /// </summary>
    public static LocatedForce AttractionOfIntersection(Vector3[] local, IEnumerator<Vector2> remote){
        _iRes.Clear();
        using(IEnumerator<Vector2> edges = MathOfIntersection.SutherlandHodgmanEdges(local, remote)){
            while(edges.MoveNext()){_iRes.Add(edges.Current);}
        }
        if(_iRes.Count == 0)
            return new LocatedForce(Vector2.zero, 0);
        Vector2 c = Vector2.zero;
        foreach(Vector2 v in _iRes){c+=v;}
        c/=(float)_iRes.Count;
        float a = 0;
        Vector2 g = Vector2.zero;
        Vector2 p1 = _iRes[_iRes.Count-1];
        Vector2 p0 = p1 - c;
        foreach(Vector2 p2 in _iRes){
            Vector2 p3 = p2-c;
            float cross = MathOfIntersection.Cross2D(p3, p0);
            a+=cross;
            g+= cross*(p2+c+p1);
            p1 = p2;
            p0 = p3;
        }
        g/=3*a;
        a/=2;
        return new LocatedForce(g,a);
    }
}
