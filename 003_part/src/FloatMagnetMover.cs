/*
 * Moves this object between a left and a right target transform and turns attached cogs by however
 * far it moved along x. Awake caches the transform and the starting x, picks the nearer target as
 * the first destination, and must run before Update, which reads currentTarget. Move flips the
 * direction, and OnSceneExit puts the object back at its starting x and its first target.
 */
using UnityEngine;

[System.Serializable]
public partial class FloatMagnetMover : MonoBehaviour, ISceneBehaviour {
    public Attractor[] magnetControllers;

    public Transform leftTarget;
    public Transform rightTarget;
    Transform currentTarget;
    bool goingRight = true;

    bool paused = false;

    public float moveSpeed = 1;
    /// <summary>
    /// oldXPos holds the previous frame's x for the cog delta; originalXPos keeps the Awake x for
    /// the reset on scene exit.
    /// </summary>
    float oldXPos, originalXPos;
    Transform localTrans;

    /// <summary>
    /// Only FindStart sets this, and only to true, so it stays false when the right target was
    /// nearer.
    /// </summary>
    bool startsLeft;

    [System.Serializable]
    class Cog {
        public Transform transform;
        public float rotationSpeed;
    }
    [SerializeField] Cog[] cogs = new Cog[0];

    public void Awake() {
        paused = false;

        // localTrans has to be set before FindStart, which measures from it.
        localTrans = transform;
        oldXPos = localTrans.position.x;
        originalXPos = oldXPos;

        FindStart();
        UpdateTarget();
    }

    //=========================================
    public void Start() { }

    //=========================================
    public void Update()	{
        if(paused)
            return;

        // Stops within 0.3 units of the target, so the object can settle just short of the exact
        // target point.
        if(Vector3.Distance(localTrans.position, currentTarget.position) > 0.3f) {
            // The step scales with frame time times 60; with moveSpeed 1 at 60 fps that is about 1
            // unit per frame, at 30 fps about 2.
            localTrans.position = Vector3.MoveTowards(localTrans.position, currentTarget.position, moveSpeed * Time.deltaTime * 60);
        }

        float newXPos = localTrans.position.x;
        float xMoved = newXPos - oldXPos;

        foreach(Cog c in cogs) {
            // Rotation follows x displacement, not time: moving 0.5 units with rotationSpeed 90
            // turns the cog 45 degrees, and moving left turns it back.
            float rot = c.transform.eulerAngles.z + xMoved * c.rotationSpeed;
            c.transform.eulerAngles = new Vector3 (c.transform.eulerAngles.x,
                                                    c.transform.eulerAngles.y,
                                                    rot);
        }

        oldXPos = newXPos;
	}

    //=========================================
    public void UpdateTarget() {
        if(goingRight) {
            currentTarget = rightTarget;
        }
        else {
            currentTarget = leftTarget;
        }
    }

    //=========================================
    public void FindStart() {
        float distL = Vector3.Distance(localTrans.position, leftTarget.position);
        float distR = Vector3.Distance(localTrans.position, rightTarget.position);

        // Equal distances count as left; starting nearer the left target makes the left target the
        // first destination.
        if(distL <= distR) {
            startsLeft = true;    
            goingRight = false;
        }
        else {
            goingRight = true;
        }

    }

    //=========================================
    public void Move() {
        // Each call reverses direction, so two calls return to the same target.
        goingRight = !goingRight;
        UpdateTarget();
    }

    //=========================================
    public void OnSceneExit() {
        
        // Only x is restored; y and z keep whatever values they have at exit.
        Vector3 startPos = transform.position;
        startPos.x = originalXPos;
        transform.position = startPos;

        if(startsLeft) {
            goingRight = false;
            currentTarget = leftTarget;
        }
        else {
            goingRight = true;
            currentTarget = rightTarget;
        }
    }

    public void OnSceneInit() {
    }

    //=========================================
    public void OnSceneEnter() {
    }



}
