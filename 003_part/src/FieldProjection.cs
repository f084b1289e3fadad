/*
 * Projects a unit quad through a matrix built from virtualTime and customPostTransformation,
 * writing the result to the mesh and keeping it as the field's active area. Attractors are flagged
 * on trigger entry and unflagged on exit. Each FixedUpdate pushes every flagged attractor with
 * matching charge along the transform's up axis, in proportion to the overlap of its vertices with
 * the transformed quad.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class FieldProjection : SceneBehaviour
{
    [NonSerialized] public AttractorNeighbourRegister neighbours = new AttractorNeighbourRegister();
    public float _strength = 1;
    public float visualAffectiveness = 1;
    public Charge charge = Charge.Negative;
    public Matrix4x4 customPostTransformation = Matrix4x4.identity;
    /// <summary>
    /// The default shears x by y: x' = x + k*y with k = -2*sin(t*pi/4 + pi/2). At t = 0, k = -2, so
    /// the corner (0.5,-1) moves to (2.5,-1); k repeats every 8 time units.
    /// </summary>
    public Func<float, Matrix4x4> baseTransformation =
        delegate(float time)
        {
            Matrix4x4 matrix = Matrix4x4.identity;
            matrix.SetRow(0, new Vector4(1, 2 * -Mathf.Sin(time / 4 * 3.14159f + 1.5708f), 0, 0));
            return matrix;
        };
    public AudioClip insideSound;
    public AudioClip outsideSound;
    /// <summary>
    /// The only time input to baseTransformation; nothing in this class advances it.
    /// </summary>
    public float virtualTime;
    private float projectionStart;
    private Vector3[] originalVertices;
    private Vector3[] originalMeshVertices;
    private Transform localTransform;
    private MeshFilter filter;
    private Vector3[] appliedVertices;
    private Vector3[] appliedMeshVertices;

    public float strength
    {
        get { return _strength; }
        set { _strength = value; }
    }

    public void Awake()
    {
        filter = GetComponent<MeshFilter>();
        localTransform = transform;
    }
    public void Start()
    {
        projectionStart = Time.time;
        // Unit quad hanging below the origin (x from -0.5 to 0.5, y from -1 to 0); the mesh copy
        // is shifted 10 units along z.
        originalVertices = new Vector3[]{
            new Vector3(-0.5f, -1, 0),
            new Vector3(-0.5f, 0, 0),
            new Vector3(+0.5f, 0, 0),
            new Vector3(+0.5f, -1, 0),
        };
        originalMeshVertices = (from v in originalVertices select v + new Vector3(0, 0, 10)).ToArray();
    }
    public void Update()
    {
        Matrix4x4 fieldTransform = baseTransformation(virtualTime);
        // first apply field transformation
        fieldTransform = customPostTransformation * fieldTransform;
        // Until Start has built the quads, nothing is transformed and FixedUpdate skips all
        // attractors.
        if (originalVertices == null) return;
        // New arrays are made each frame, so FixedUpdate always reads a complete set from the last
        // Update.
        appliedVertices = (Vector3[]) originalVertices.Clone();
        appliedMeshVertices = (Vector3[]) originalMeshVertices.Clone();
        for (int i = 0; i < originalVertices.Length; ++i)
        {
            appliedVertices[i] = fieldTransform.MultiplyPoint(originalVertices[i]);
        }
        for (int i = 0; i < originalMeshVertices.Length; ++i)
        {
            appliedMeshVertices[i] = fieldTransform.MultiplyPoint(originalMeshVertices[i]);
        }
        // The mesh must have four vertices in the same order as the quad.
        filter.mesh.vertices = appliedMeshVertices;
    }

    // method detecting entry of an Attractor
    public void OnTriggerEnter(Collider collider)
    {
        Attractor attractor = collider.GetComponent<Attractor>();
        if (attractor)
        {
            // Both flags are set on entry and cleared on exit, with no overlap check.
            neighbours.SetAttracted(attractor, true);
            neighbours.SetGlowing(attractor, true);
        }
    }

    // method detecting exit of an Attractor
    public void OnTriggerExit(Collider collider)
    {
        Attractor attractor = collider.GetComponent<Attractor>();
        if (attractor)
        {
            neighbours.SetAttracted(attractor, false);
            neighbours.SetGlowing(attractor, false);
        }
    }

    public void FixedUpdate()
    {
        Vector3 leftCenter = transform.TransformPoint(new Vector3(-0.5f, 0, 0));
        Vector3 rightCenter = transform.TransformPoint(new Vector3(0.5f, 0, 0));
        Vector3 leftBottom = transform.TransformPoint(new Vector3(-0.5f, -1, 0));
        Vector3 rightBottom = transform.TransformPoint(new Vector3(0.5f, -1, 0));
        // Average of the top edge minus the bottom edge of the untransformed quad, giving the
        // world-space local y axis with its scale (length 3 for a y scale of 3); the shear does
        // not affect it.
        Vector3 localUp = (leftCenter + rightCenter - (leftBottom + rightBottom)) / 2;
        foreach (AttractorNeighbour neighbour in neighbours)
        {
            Attractor attractor = neighbour.attractor as Attractor;
            float chargeFactor = MathOfMagnets.ChargeFactor(charge, attractor.charge);
            if (chargeFactor != 0 && appliedVertices != null)
            {
                // Uses the attractor's own verts, and the transformed quad as the area.
                LocatedForce lf = MathOfMagnets.AttractionOfIntersection(appliedVertices, OtherToLocal.Transformed(attractor.transform, localTransform, attractor.verts));
                float chargedForce = lf.force * localTransform.lossyScale.x * localTransform.lossyScale.y; // area
                Transform attractorTransform = attractor.transform;
                float visualAmount = Mathf.Abs(chargedForce / (attractorTransform.localScale.x * attractorTransform.localScale.y)); // formerly known as force;
                // The absolute value drops the overlap's sign, so only the charge factor sets the
                // direction.
                Vector3 effect = 30 * localUp * Mathf.Abs(visualAmount) * chargeFactor;
                float combinedStrength = strength * attractor.strength;
                Vector3 absoluteForceApplicationPosition = localTransform.TransformPoint(lf.location);
                // As in Field, the push is negated and applied at the overlap point in world
                // space.
                attractor.AttractByProximity(-effect * combinedStrength, absoluteForceApplicationPosition);
                attractor.GlowByProximity(visualAffectiveness * visualAmount);
            }
        }
    }
}
