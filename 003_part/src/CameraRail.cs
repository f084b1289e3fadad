/*
 * A camera target built from two boxes under the rail: a CameraArea that the camera point is
 * clamped to, and a CameraLimits box around it. The two boxes differ by the view's extent at
 * targetCameraDepth. _calculateExtensions measures that extent by casting a ray through the
 * top-right screen pixel. LimitsToArea shrinks the limits by it, AreaToLimits grows the area by
 * it, _combineToArea intersects both, and UpdateLimits turns them into world corners. Start waits
 * for CameraController to initialise, after which Initialize re-measures the extent once per
 * second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CameraRail : CameraTarget {
    /// <summary>
    /// Shared by all rails; each instance adds itself in Awake and removes itself in OnDestroy.
    /// </summary>
    [NonSerialized]
    static List<CameraRail> allRails = new List<CameraRail>();
    protected BoxCollider _box;

    /// <summary>
    /// Fetches the BoxCollider of cameraArea on first use and caches it; it stays empty while
    /// cameraArea is unset. CalculatePoint clamps against it.
    /// </summary>
    protected BoxCollider box {
        get {
            if (!_box && cameraArea) _box = cameraArea.GetComponent<BoxCollider>();
            return _box;
        }
        set { _box = value; }
    }

    public CameraPlayerArea cameraPlayerArea;
    public CameraArea cameraArea;
    public CameraLimits cameraLimits;

    /// <summary>
    /// Depth at which the view extent is measured, and how far behind z = 0 CalculatePoint puts the
    /// camera.
    /// </summary>
    public float targetCameraDepth = 25;
    /// <summary>
    /// Copied into displacement in Awake, with z left at 0.
    /// </summary>
    public Vector2 targetDisplacement = Vector2.zero;
    public bool tightCameraMode;
    public bool willSetCameraTightness;
    public float cameraTightness = 0.15f;
    public bool useGlobalLight;
    public Color targetColor;
    public float targetIntensity;
    public bool fastLightFade;
    public bool blacksOutAmbientLight;
    public bool activatesSunShafts;

    [HideInInspector]
    public Vector3 displacement;

    // Camera extensions for the rails camera limits. Cached accross frames to reduce processing.
    Vector3 upRightExtension;
    /// <summary>
    /// Depth used by the last successful measurement; UpdateLimits discards the cached extension
    /// once targetCameraDepth no longer equals it.
    /// </summary>
    float extensionDepth;
    bool cachedExtension;

    /// <summary>
    /// World corners written by UpdateLimits, with z always 0; they only hold meaning while
    /// _limitsAvailable is true.
    /// </summary>
    Vector3 _upRightLimit;
    Vector3 _lowLeftLimit;
    bool _limitsAvailable;

    /// <summary>
    /// cameraPlayerArea is searched for only when it is not assigned, but cameraArea and
    /// cameraLimits are always replaced by the first matching child, or by null if there is none.
    /// </summary>
    public void Awake() {
        allRails.Add(this);
        if (!cameraPlayerArea)
            cameraPlayerArea = GetComponentInChildren<CameraPlayerArea>();
        cameraArea = GetComponentInChildren<CameraArea>();
        cameraLimits = GetComponentInChildren<CameraLimits>();
        displacement = new Vector3(targetDisplacement.x, targetDisplacement.y);
    }

    /// <summary>
    /// Measures how far the top-right corner ray moves in x and y while it travels
    /// targetCameraDepth along z, and stores this in upRightExtension, which callers use as the
    /// view's half-width and half-height. Example: a ray with direction (0.4, 0.3, 0.866) at depth
    /// 25 gives contactDist ≈ 28.87, so x ≈ 11.55 and y ≈ 8.66. Outside play mode it runs without
    /// waiting for the controller.
    /// </summary>
    public void _calculateExtensions() {
        var controller = CameraController.controller;
        // Checking if editor is playing because in play mode the transform will change even if the controller is not yet initialised.
        if (Application.isPlaying && (!controller || !controller.initialized))
            return;
        var cam = controller.cam;
        var cameraExtend = cam.ScreenPointToRay(new Vector3(cam.pixelWidth, cam.pixelHeight));

        // Only accept the upright ray if it is able to reach the current target depth.
        if (cameraExtend.direction.z > 0 && cameraExtend.origin.z < 0) {
            // contactDist is the ray length needed to advance targetCameraDepth in z, because the
            // ray direction has unit length.
            var contactDist = targetCameraDepth / cameraExtend.direction.z;
            upRightExtension.x = contactDist * cameraExtend.direction.x;
            upRightExtension.y = contactDist * cameraExtend.direction.y;
            extensionDepth = targetCameraDepth;
            cachedExtension = true;
        } else if (cameraExtend.direction.z < 0 && cameraExtend.origin.z > 0) {
            // Camera looking towards negative z: contactDist comes out negative here, hence the
            // sign flip on y.
            var contactDist = targetCameraDepth / cameraExtend.direction.z;
            upRightExtension.x = contactDist * cameraExtend.direction.x;
            upRightExtension.y = -contactDist * cameraExtend.direction.y;
            extensionDepth = targetCameraDepth;
            cachedExtension = true;
        } else {
            // When the camera is curently displaced, the ray can't be computed and its not an issue.
            // But when the camera is at the center, this shouldn't happen. In that case, inform the developer.
            if (!controller.displaced) Debug.Log(cam.gameObject.name + " is not suitable to calculate limits", cam);
            // The extension becomes zero, so boxes derived from it coincide; cachedExtension keeps
            // its previous value.
            upRightExtension = Vector3.zero;
        }

    }

    // Produce the Cameraarea from the limit layout and rail extensions.
    public void LimitsToArea() {
        if (!cameraLimits) Debug.Log("Cannot produce area without a camera limits");
        else {
            // Set up the components.
            if (!cameraArea) {
                // Creates the area as a trigger child at the rail's origin, on the rail's layer.
                var areaObject = new GameObject("CameraArea");
                areaObject.transform.parent = this.transform;
                cameraArea = (CameraArea)areaObject.AddComponent("CameraArea");
                areaObject.collider.isTrigger = true;
                areaObject.layer = this.gameObject.layer;
                areaObject.transform.localPosition = Vector3.zero;
            }

            // Camera extensions will be used to determin limits.
            _calculateExtensions();

            // Align both object and produce matching shape and size for the camera area.
            var cameralimitsCollider = cameraLimits.GetComponent<BoxCollider>();
            // World offset of the collider centre, scaled by lossyScale with rotation ignored.
            var cameraLimitsCenter = Vector3.Scale(cameralimitsCollider.transform.lossyScale, cameralimitsCollider.center);
            // World size is taken as rail lossyScale × limits localScale × collider size.
            var cameraLimitsSize = Vector3.Scale(transform.lossyScale, Vector3.Scale(cameralimitsCollider.transform.localScale, cameralimitsCollider.size));
            cameraArea.transform.position = cameralimitsCollider.transform.position + cameraLimitsCenter;
            // The collider is reset to a unit box so localScale alone carries the area's
            // dimensions.
            cameraArea.GetComponent<BoxCollider>().size = Vector3.one;

            // Reduce limit size by extensions.
            var xSize = Mathf.Max(0, cameraLimitsSize.x - upRightExtension.x * 2) / transform.lossyScale.x;
            // Twice the extension is removed and the result is converted back to local scale.
            // Example: limits 40 wide with an extension of 11.55 leave 16.9. A view wider than the
            // limits clamps the width to 0.
            cameraArea.transform.localScale = new Vector3(xSize, cameraArea.transform.localScale.y, cameraArea.transform.localScale.z);

            var ySize = Mathf.Max(0, cameraLimitsSize.y - upRightExtension.y * 2) / transform.lossyScale.y;
            cameraArea.transform.localScale = new Vector3(cameraArea.transform.localScale.x, ySize, cameraArea.transform.localScale.z);
        }
    }

    // Produce the Cameralimits by extending the area in relation to's the camera depth.
    public void AreaToLimits() {
        if (!cameraArea) Debug.Log("Cannot produce limits without a camera area");
        else {
            //Set up the components.
            if (!cameraLimits) {
                var limitsObject = new GameObject("CameraLimits");
                limitsObject.transform.parent = this.transform;
                cameraLimits = (CameraLimits)limitsObject.AddComponent("CameraLimits");
                limitsObject.collider.isTrigger = true;
                limitsObject.layer = this.gameObject.layer;
                limitsObject.transform.localPosition = Vector3.zero;
            }

            // Camera extensions will be used to determin limits.
            _calculateExtensions();

            // Align both object and produce matching shape and extend with the up right extensions.
            var cameralimitsCollider = cameraLimits.GetComponent<BoxCollider>();
            var cameraAreaCollider = cameraArea.GetComponent<BoxCollider>();
            
            var cameraAreaCenter = Vector3.Scale(cameraAreaCollider.transform.lossyScale, cameraAreaCollider.center);
            var cameraAreaSize = Vector3.Scale(transform.lossyScale, Vector3.Scale(cameraAreaCollider.transform.localScale, cameraAreaCollider.size));
            
            // Works opposite to LimitsToArea: the area grows by twice the extension, so the limits
            // reach one extension past each area edge.
            var extendedSize = cameraAreaSize + upRightExtension * 2;

            cameralimitsCollider.transform.position = cameraAreaCollider.transform.position + cameraAreaCenter;
            cameralimitsCollider.GetComponent<BoxCollider>().size = Vector3.one;

            var xSize = extendedSize.x / transform.lossyScale.x;
            cameraLimits.transform.localScale = new Vector3(xSize, cameraLimits.transform.localScale.y, cameraLimits.transform.localScale.z);

            var ySize = extendedSize.y / transform.lossyScale.y;
            cameraLimits.transform.localScale = new Vector3(cameraLimits.transform.localScale.x, ySize, cameraLimits.transform.localScale.z);
        }
    }

    /// <summary>
    /// Shrinks the limits by twice the extension, then makes the area the overlap of that box and
    /// the current area, in x and y only. Example: limits centred at 0 and 40 wide shrink to
    /// [-8.45, 8.45]; an area spanning [0, 10] becomes [0, 8.45], with centre 4.225. Both
    /// cameraLimits and cameraArea must be set.
    /// </summary>
    public void _combineToArea() {

        var cameralimitsCollider = cameraLimits.GetComponent<BoxCollider>();
        var cameraAreaCollider = cameraArea.GetComponent<BoxCollider>();
        
        var cameraLimitsCenter = Vector3.Scale(cameralimitsCollider.transform.lossyScale, cameralimitsCollider.center);
        var cameraAreaCenter = Vector3.Scale(cameraAreaCollider.transform.lossyScale, cameraAreaCollider.center);
        var cameraLimitsSize = Vector3.Scale(transform.lossyScale, Vector3.Scale(cameralimitsCollider.transform.localScale, cameralimitsCollider.size));
    
        var intersectSize = new Vector3(Mathf.Max(0, cameraLimitsSize.x - upRightExtension.x * 2), Mathf.Max(0, cameraLimitsSize.y - upRightExtension.y * 2), 1);

        var cameraAreaSize = Vector3.Scale(transform.lossyScale, Vector3.Scale(cameraAreaCollider.transform.localScale, cameraAreaCollider.size));

        var xLow = Mathf.Max(cameralimitsCollider.transform.position.x + cameraLimitsCenter.x - intersectSize.x * 0.5f, cameraAreaCollider.transform.position.x + cameraAreaCenter.x - cameraAreaSize.x * 0.5f);
        var xHigh = Mathf.Min(cameralimitsCollider.transform.position.x + cameraLimitsCenter.x + intersectSize.x * 0.5f, cameraAreaCollider.transform.position.x + cameraAreaCenter.x + cameraAreaSize.x * 0.5f);

        var yLow = Mathf.Max(cameralimitsCollider.transform.position.y + cameraLimitsCenter.y - intersectSize.y * 0.5f, cameraAreaCollider.transform.position.y + cameraAreaCenter.y - cameraAreaSize.y * 0.5f);
        var yHigh = Mathf.Min(cameralimitsCollider.transform.position.y + cameraLimitsCenter.y + intersectSize.y * 0.5f, cameraAreaCollider.transform.position.y + cameraAreaCenter.y + cameraAreaSize.y * 0.5f);

        var xSize = (xHigh - xLow) / transform.lossyScale.x;
        var ySize = yHigh - yLow;
        var areaScale = new Vector3(xSize, ySize / transform.lossyScale.y, 1);

        // The two-argument Vector3 places the new area at z = 0; the scale's z becomes 1.
        var areaCenter = new Vector3((xHigh + xLow) / 2, (yHigh + yLow) / 2);

        cameraAreaCollider = cameraArea.GetComponent<BoxCollider>();
        cameraAreaCollider.size = Vector3.one;

        cameraArea.transform.position = areaCenter;
        cameraArea.transform.localScale = areaScale;
    }

    public void UpdateLimits() {
        // Drops the cached extension if targetCameraDepth changed since it was measured; only
        // _calculateExtensions makes it valid again.
        cachedExtension &= (targetCameraDepth == extensionDepth);

        // Select whether the rail or cameraArea is available to produce the limits. Prioritise area.
        if (cachedExtension && cameraArea) {
            // Area branch, which takes priority: the corners are the area grown by the extension
            // on each side, as in AreaToLimits.
            var cameraAreaCollider = cameraArea.GetComponent<BoxCollider>();
            var cameraAreaCenter = Vector3.Scale(cameraAreaCollider.transform.lossyScale, cameraAreaCollider.center);
            var cameraAreaSize = Vector3.Scale(transform.lossyScale, Vector3.Scale(cameraAreaCollider.transform.localScale, cameraAreaCollider.size));

            var extendedSize = cameraAreaSize + upRightExtension * 2;

            _upRightLimit = new Vector3(cameraAreaCollider.transform.position.x + cameraAreaCenter.x + extendedSize.x * 0.5f, 
                                       cameraAreaCollider.transform.position.y + cameraAreaCenter.y + extendedSize.y * 0.5f, 0);

            _lowLeftLimit = new Vector3(cameraAreaCollider.transform.position.x + cameraAreaCenter.x - extendedSize.x * 0.5f, 
                                       cameraAreaCollider.transform.position.y + cameraAreaCenter.y - extendedSize.y * 0.5f, 0);
            _limitsAvailable = true;
        }
        else if (cachedExtension && cameraLimits) {
            // Limits branch: the size comes from the limits' own lossyScale and is raised to at
            // least twice the extension. For example, a limits box 20 wide with an extension of
            // 11.55 is treated as 23.1 wide.
            var cameraLimitsCollider = cameraLimits.GetComponent<BoxCollider>();
            var cameraLimitsCenter = Vector3.Scale(cameraLimitsCollider.transform.lossyScale, cameraLimitsCollider.center);
            var cameraLimitsSize = Vector3.Scale(cameraLimitsCollider.transform.lossyScale, cameraLimitsCollider.size);
            
            var effectiveSize = Vector3.Max(cameraLimitsSize, upRightExtension * 2);

            _upRightLimit = new Vector3(cameraLimitsCollider.transform.position.x + cameraLimitsCenter.x + effectiveSize.x * 0.5f, 
                                        cameraLimitsCollider.transform.position.y + cameraLimitsCenter.y + effectiveSize.y * 0.5f, 0);

            _lowLeftLimit = new Vector3(cameraLimitsCollider.transform.position.x + cameraLimitsCenter.x - effectiveSize.x * 0.5f, 
                                        cameraLimitsCollider.transform.position.y + cameraLimitsCenter.y - effectiveSize.y * 0.5f, 0);

            _limitsAvailable = true;
        }
        else
            _limitsAvailable = false;
    }

    // Cameratarget implementation
    public override void Initialize() { StartCoroutine(SyncUpRightExtension()); }

    /// <summary>
    /// Clamps target to the nearest point on the area collider's world bounds, so a point inside
    /// stays put. It then sets z so the camera sits targetCameraDepth behind z = 0, for example at
    /// -25.
    /// </summary>
    public override Vector3 CalculatePoint(Vector3 target) {
        var closestPoint = this.box.ClosestPointOnBounds(target);
        closestPoint.z = -targetCameraDepth;

        return closestPoint;
    }

    /// <summary>
    /// Runs as a coroutine and polls each frame until CameraController is initialised, because
    /// _calculateExtensions reads the controller's camera.
    /// </summary>
    public IEnumerator Start() {
        // Wait for the controller to initialise.
        while (!CameraController.controller || !CameraController.controller.initialized) yield return null;

        _calculateExtensions();

        // Initialise camera area, if none is given.
        if (cameraLimits && !cameraArea) LimitsToArea();
        
        // Combine both, if both are given.
        if (cameraLimits) _combineToArea();

        // Starts the once-per-second refresh; each further call to Initialize would add another
        // loop.
        Initialize();
    }

    /// <summary>
    /// Re-measures the extension every second for as long as the coroutine runs. Boxes and corners
    /// are not rebuilt here, so UpdateLimits must run before the new value is used.
    /// </summary>
    public IEnumerator SyncUpRightExtension() {
        while (true) {
            // Updates the upright extention every seconds
            yield return new WaitForSeconds(1);
            _calculateExtensions();
        }
    }

    /// <summary>
    /// Builds the area from the limits if none exists, then hands the rail to CameraController.
    /// </summary>
    public void Enter() {
        if (!cameraArea) LimitsToArea();
        CameraController.EnterRail(this);
    }

    public void Leave() {
        CameraController.LeaveRail(this);
    }

    /// <summary>
    /// Also calls Leave, so CameraController.LeaveRail runs even for a rail that was never entered.
    /// </summary>
    public void OnDestroy() {
        allRails.Remove(this);
        Leave();
    }

    public void OnDrawGizmos() {
        // Unity looks the icon up in the project's Gizmos folder.
        Gizmos.DrawIcon(transform.position, "CameraRail.png", true);
    }

    /// <summary>
    /// Read-only access to the results of UpdateLimits.
    /// </summary>
    public Vector3 upRightLimit { get { return _upRightLimit; } }

    public Vector3 lowLeftLimit { get { return _lowLeftLimit; } }

    public bool limitsAvailable { get { return _limitsAvailable; } }
}
