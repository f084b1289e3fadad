/*
 * A trigger area, shaped by its BoxCollider, pushes Attractors that overlap it along the field's
 * rotated up axis. OnTriggerEnter registers attractors, and OnTriggerExit removes them only once
 * their shape no longer overlaps the box rectangle. Each FixedUpdate then scales the push by the
 * charge factor and, unless oldFashionedCollisions is set, by the overlap of the attractor's
 * vertices with the rectangle, and applies it at the overlap's location. On scene exit the
 * register is set aside and cleared; on scene enter each stored attractor is re-added with its
 * current overlap. Optional looping sounds are picked by the field's size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[Serializable]
public class Field : SceneBehaviour
{
    /// <summary>
    /// Filled by the trigger callbacks and read every FixedUpdate; it is not serialized, so it
    /// starts empty.
    /// </summary>
    [NonSerialized] public AttractorNeighbourRegister neighbours = new AttractorNeighbourRegister();
    /// <summary>
    /// Snapshot taken in OnSceneExit and replayed, then cleared, in OnSceneEnter.
    /// </summary>
    private List<AttractorNeighbour> hibernatedNeighbours;
    public float _strength = 1;
    public float visualAffectiveness = 1;
    public Charge charge = Charge.Negative;
    public bool oldFashionedCollisions;
    // setting it to true will make the field's strength proportional to the intersecting area
    public bool areaDependentStrength = true;
    // ignore scene state
    public bool ignoreSceneState;
    // audio related
    public bool usesAudioSources;
    private ObjectSounds localSoundConfig;
    private AudioSourcePool audioSources;
    /// <summary>
    /// World-space up axis of the field; Update recomputes it only when the transform's rotation
    /// differs from appliedRotation.
    /// </summary>
    protected Vector3 rotatedDirection;
    protected Transform localTransform;
    /// <summary>
    /// Corners of the box collider in local space, in the order bottom-left, top-left, top-right,
    /// bottom-right.
    /// </summary>
    protected Vector2[] localAreaVertices;
    // the cached rotation this field currently is rotated with 
    protected Quaternion appliedRotation;
    private Attractor player;
    /// <summary>
    /// Reused buffer for the transformed attractor vertices, so FixedUpdate does not allocate a new
    /// list each step.
    /// </summary>
    private List<Vector2> otherVertices = new List<Vector2>();

    public float strength
    {
        get { return _strength; }
        set { _strength = value; }
    }

    public void Awake()
    {
        if (usesAudioSources)
        {
            audioSources = GetComponent<AudioSourcePool>();
            localSoundConfig = SoundConfig.config.other;
            if (!audioSources)
            {
                Debug.LogWarning(new System.Text.StringBuilder().Append(gameObject.name).Append(" is using audioSources, but is missing an audioSourcePool").ToString(), this);
                // A pool is added anyway, so that Start can still take sources from it.
                audioSources = gameObject.AddComponent<AudioSourcePool>();
            }
        }
        // Forced to be a trigger so attractors pass through the area and raise OnTriggerEnter/Exit
        // instead of colliding with it.
        collider.isTrigger = true;
        localTransform = transform;
        BoxCollider box = collider as BoxCollider;
        Vector3 boxOffset = box.center;
        Vector3 boxHSize = 0.5f * box.size;
        // For example, a center of (0,0) and a size of (2,4) give the corners (-1,-2), (-1,2),
        // (1,2) and (1,-2).
        localAreaVertices = new Vector2[4] {
            new Vector2(boxOffset.x - boxHSize.x, boxOffset.y - boxHSize.y),
            new Vector2(boxOffset.x - boxHSize.x, boxOffset.y + boxHSize.y),
            new Vector2(boxOffset.x + boxHSize.x, boxOffset.y + boxHSize.y),
            new Vector2(boxOffset.x + boxHSize.x, boxOffset.y - boxHSize.y),
        };
    }

    public void Start()
    {
        if (usesAudioSources)
        {
            // The two loops crossfade with size: at 3 or below only the small loop plays, at 96;
            // at 12 or above only the large one plays; at 7.5 both get 96*0.5 = 48, which is
            // passed to DecibelToLinear.
            float larger = Mathf.Max(localTransform.localScale.x, localTransform.localScale.y);
            AudioSource source;
            if (larger < 12)
            {
                source = audioSources.GetIdle();
                source.volume = SoundTool.DecibelToLinear(96 * Mathf.Clamp01(1 - (larger - 3) / 9));
                source.loop = true;
                SoundConfig.play(source, localSoundConfig.fieldSmall, SoundPriority.Loop(localTransform.position));
            }
            if (larger > 3)
            {
                source = audioSources.GetIdle();
                source.volume = SoundTool.DecibelToLinear(96 * Mathf.Clamp01((larger - 3) / 9));
                source.loop = true;
                SoundConfig.play(source, localSoundConfig.fieldLarge, SoundPriority.Loop(localTransform.position));
            }
        }
    }

    public void Update()
    {
        // rotate the direction if the field's rotation changed
        if (appliedRotation != localTransform.rotation)
        {
            // The rotation is copied component by component into the cached quaternion.
            for (int i = 0; i < 4; ++i) appliedRotation[i] = localTransform.rotation[i];
            // y being the "up" direction
            rotatedDirection = appliedRotation * Vector3.up; 
        }
    }

    // method detecting entry of an Attractor
    public void OnTriggerEnter(Collider collider)
    {
        Attractor attractor = collider.GetComponent<Attractor>();
        // Entry always registers the attractor; the overlap is not checked here.
        if (attractor) neighbours.SetBoth(attractor, true);
    }
    // method detecting exit of an Attractor
    public void OnTriggerExit(Collider collider)
    {
        // An attractor is dropped only when its transformed vertices no longer intersect the box
        // rectangle; if they still overlap, it stays registered.
        Attractor attractor = collider.GetComponent<Attractor>();
        AttractorNeighbour neighbour = null;
        if (attractor)
            neighbour = neighbours.Search(attractor);
        bool intersect = false;
        if (neighbour != null)
            intersect = intersects(neighbour);
        if (attractor && neighbour != null && !intersect)
            neighbours.Remove(neighbour);
    }
    public override void OnSceneInit()
    {
        // The field stays disabled, with no Update or FixedUpdate, until its scene is entered.
        if (!ignoreSceneState)
            this.enabled = false;
    }
    public override void OnSceneEnter()
    {
        if (!ignoreSceneState)
        {
            this.enabled = true;
            if (hibernatedNeighbours != null)
            {
                // Stored attractors that were destroyed in the meantime test false and are
                // skipped; the others are re-added with the flag set to whether they overlap right
                // now.
                foreach (AttractorNeighbour neighbour in hibernatedNeighbours)
                    if (neighbour.attractor)
                        neighbours.SetBoth(neighbour.attractor, intersects(neighbour));
                hibernatedNeighbours.Clear();
            }
        }
    }
    public override void OnSceneExit()
    {
        if (!ignoreSceneState)
        {
            this.enabled = false;
            // The register is copied into a new list before Clear, so the snapshot survives the
            // clearing.
            hibernatedNeighbours = new List<AttractorNeighbour>(neighbours);
            neighbours.Clear();
        }
    }
    private bool intersects(AttractorNeighbour n)
    {
        // Maps the attractor's vertices from its own transform into this field's local space, then
        // runs a polygon test against the box rectangle.
        IEnumerator<Vector2> localVerts = OtherToLocal.Transformed(n.attractor.transform, localTransform, n.verts);
        return MathOfIntersection.HasIntersection(localAreaVertices, localVerts);
    }
    // method for calculating forces
    public void FixedUpdate()
    {
        foreach (AttractorNeighbour neighbour in neighbours)
        {
            Attractor attractor = neighbour.attractor as Attractor;
            float chargeFactor = MathOfMagnets.ChargeFactor(charge, attractor.charge);
            // A zero charge factor skips the attractor entirely, so it gets neither force nor
            // glow.
            if (chargeFactor != 0)
            {
                Vector3 localForce;
                float visualAmount;
                LocatedForce lf = default(LocatedForce);
                if (oldFashionedCollisions)
                {
                    visualAmount = 1;
                    // The old mode ignores overlap: the push is the up axis times the charge
                    // factor, the glow is fixed at 1, and the force is applied without a position.
                    localForce = rotatedDirection * chargeFactor;
                }
                else
                {
                    Transform attractorTransform = attractor.transform;
                    otherVertices.Clear();
                    for (IEnumerator<Vector2> o = OtherToLocal.Transformed(attractorTransform, localTransform, neighbour.verts); o.MoveNext(); )
                        otherVertices.Add(o.Current);
                    // The overlap is computed in local space; the result holds a local-space force
                    // amount and a local application point.
                    lf = MathOfMagnets.AttractionOfRectilinearIntersection(localAreaVertices, otherVertices);
                    // Multiplying by the world scale converts the local area into world area; for
                    // example, a force of 0.25 with a lossy scale of (4,2) gives 2.
                    float chargedForce = lf.force * localTransform.lossyScale.x * localTransform.lossyScale.y; // area
                    // approximation using the shared area (the "force" described by local verts)
                    // of the field and the neighbour:
                    // i (factor of actual intersect by each areas)
                    // N = abs(m(field)i) / area(other)
                    // where m(field) is the magnetic moment of the field
                    visualAmount = Mathf.Abs(chargedForce / (attractorTransform.localScale.x * attractorTransform.localScale.y)); // formerly known as force;
                    // With area dependence the push grows with the overlap; without it, the push
                    // is the overlap divided by the attractor's scale area (2 / (2*1) = 1 for an
                    // attractor scaled (2,1)).
                    if (areaDependentStrength)
                        localForce = rotatedDirection * Mathf.Abs(chargedForce) * chargeFactor;
                    else
                        localForce = rotatedDirection * Mathf.Abs(visualAmount) * chargeFactor;
                }
                // Fixed gain applied to both modes before the strengths are multiplied in.
                localForce *= 30;
                float combinedStrength = strength * attractor.strength;
                if (oldFashionedCollisions)
                {
                    // The force is negated before being applied, so the attractor is pushed
                    // against the computed direction.
                    attractor.AttractByProximity(-localForce * combinedStrength);
                    attractor.GlowByProximity(visualAffectiveness * visualAmount);
                }
                else
                {
                    // The overlap point is local to the field and is converted to world space
                    // before the force is applied there.
                    Vector3 absoluteForceApplicationPosition = localTransform.TransformPoint(lf.location);
                    attractor.AttractByProximity(-localForce * combinedStrength, absoluteForceApplicationPosition);
                    attractor.GlowByProximity(visualAffectiveness * visualAmount);
                }
            }
        }
    }
}
