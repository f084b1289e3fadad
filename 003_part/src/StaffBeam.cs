/*
 * Draws a charge-colored beam from a staff as four autotile-animated pieces (start, stretched
 * middle, end and splash) under one parent object. CreateBeam builds the hierarchy, puts this
 * component on the middle piece and runs a first Raycast. Callers then call Raycast again to
 * re-aim: it changes materials only when the charge changes, casts several rays to find the
 * nearest hit within range, and calls Reposition to place and stretch the pieces. Destroying the
 * component also destroys the whole parent hierarchy.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class StaffBeam : MonoBehaviour {
	/// <summary>
	/// Maximum beam length in world units when nothing is hit.
	/// </summary>
	[System.NonSerialized]
	public static float range = 50f;
	
	/// <summary>
	/// The parent is scaled by this in x and y, so world lengths are divided by it when stretching
	/// the middle piece.
	/// </summary>
	[System.NonSerialized]
	private static float scale = 3f;
	/// <summary>
	/// These four arrays are indexed by the integer value of Charge, so every charge passed in
	/// needs a matching entry in each.
	/// </summary>
	[System.NonSerialized]
	private static string[] startKeys = new string[] { "StaffBeamStartRed", "StaffBeamStartBlue", "StaffBeamStartBlack" };
	[System.NonSerialized]
	private static string[] beamKeys = new string[] { "StaffBeamRed", "StaffBeamBlue", "StaffBeamBlack" };
	[System.NonSerialized]
	private static string[] endKeys = new string[] { "StaffBeamEndRed", "StaffBeamEndBlue", "StaffBeamEndBlack" };
	[System.NonSerialized]
	private static string[] endSplashKeys = new string[] { "StaffBeamSplashRed", "StaffBeamSplashBlue", "StaffBeamSplashBlack" };
	
	private Vector3 origin;
	private Vector3 target;
	
	private AutotileAnimation startAnimation;
	private AutotileAnimation beamAnimation;
	private AutotileAnimation endAnimation;
	private AutotileAnimation endSplashAnimation;
	
	private MeshRenderer startAnimationRend;
	private MeshRenderer beamAnimationRend;
	private MeshRenderer endAnimationRend;
	private MeshRenderer endSplashAnimationRend;
	
	private Transform startTransform;
	private Transform beamTransform;
	private Transform endTransform;
	private Transform endSplashTransform;
	
	private Charge appliedCharge;
	private GameObject parent;

	public bool raycastFail;

	/// <summary>
	/// The returned component lives on the "Beam" child; the parent hierarchy it builds is owned by
	/// it and removed in OnDestroy.
	/// </summary>
	public static StaffBeam CreateBeam(Transform parent, Vector3 offsetScale, Vector3 origin, Vector3 direction, ref RaycastHit hit, Charge charge) {
		var parentObj = new GameObject("BeamParent");
		var parentTransform = parentObj.transform;
		parentTransform.parent = parent;
		parentTransform.localScale = new Vector3(scale, scale, 1);
		
		var startBeam = new GameObject("Start");
		startBeam.transform.parent = parentTransform;
		startBeam.transform.localScale = Vector3.one;
		var solidBeam = new GameObject("Beam");
		solidBeam.transform.parent = parentTransform;
		solidBeam.transform.localScale = Vector3.one;
		var endBeam = new GameObject("End");
		endBeam.transform.parent = parentTransform;
		endBeam.transform.localScale = Vector3.one;
		var endSplashBeam = new GameObject("EndSplash");
		endSplashBeam.transform.parent = parentTransform;
		endSplashBeam.transform.localScale = Vector3.one;

		var startAnim = startBeam.AddComponent<AutotileAnimation>();
		var beamAnim = solidBeam.AddComponent<AutotileAnimation>();
		var endAnim = endBeam.AddComponent<AutotileAnimation>();
		var endSplashAnim = endSplashBeam.AddComponent<AutotileAnimation>();

		startAnim.tilesetKey = startKeys[(int)charge];
		startAnim.renderer.material = AutotileConfig.config.animationSets[startKeys[(int)charge]].material;
		startAnim.bypass_cache = true;
		startAnim.Reset();
		
		beamAnim.tilesetKey = beamKeys[(int)charge];
		beamAnim.renderer.material = AutotileConfig.config.animationSets[beamKeys[(int)charge]].material;
		beamAnim.squeezeMode = SqueezeMode.Stretch;
		beamAnim.bypass_cache = true;
		beamAnim.useCorner = AutotileBaseCorner.OpenSquare;
		beamAnim.Reset();
		
		endAnim.tilesetKey = endKeys[(int)charge];
		endAnim.renderer.material = AutotileConfig.config.animationSets[endKeys[(int)charge]].material;
		endAnim.bypass_cache = true;
		endAnim.Reset();
		
		endSplashAnim.tilesetKey = endSplashKeys[(int)charge];
		endSplashAnim.renderer.material = AutotileConfig.config.animationSets[endSplashKeys[(int)charge]].material;
		endSplashAnim.bypass_cache = true;
		endSplashAnim.Reset();

		var comp = solidBeam.AddComponent<StaffBeam>();
		comp.appliedCharge = charge;
		comp.parent = parentObj;
		comp.startAnimation = startAnim;
		comp.startAnimationRend = (MeshRenderer)startAnim.renderer;
		comp.beamAnimation = beamAnim;
		comp.beamAnimationRend = (MeshRenderer)beamAnim.renderer;
		comp.endAnimation = endAnim;
		comp.endAnimationRend = (MeshRenderer)endAnim.renderer;
		comp.endSplashAnimation = endSplashAnim;
		comp.endSplashAnimationRend = (MeshRenderer)endSplashAnim.renderer;
		comp.startTransform = startBeam.transform;
		comp.beamTransform = solidBeam.transform;
		comp.endTransform = endBeam.transform;
		comp.endSplashTransform = endSplashBeam.transform;
		
		comp.Raycast(offsetScale, origin, direction, ref hit, charge);

		return comp;
	}
	
	public void SwitchCharge(Charge charge) {
		startAnimation.tilesetKey = startKeys[(int)charge];
		startAnimationRend.material = AutotileConfig.config.animationSets[startKeys[(int)charge]].material;
		
		beamAnimation.tilesetKey = beamKeys[(int)charge];
		beamAnimationRend.material = AutotileConfig.config.animationSets[beamKeys[(int)charge]].material;
		
		endAnimation.tilesetKey = endKeys[(int)charge];
		endAnimationRend.material = AutotileConfig.config.animationSets[endKeys[(int)charge]].material;
		
		endSplashAnimation.tilesetKey = endSplashKeys[(int)charge];
		endSplashAnimationRend.material = AutotileConfig.config.animationSets[endSplashKeys[(int)charge]].material;
	}
	
	public void OnDestroy() {
		Destroy(parent);
	}
	
	public void Raycast(Vector3 offsetScale, Vector3 origin, Vector3 direction, ref RaycastHit hit, Charge charge) {
		Raycast(offsetScale, origin, direction, ref hit, charge, 4609);
	}
	
	public void Raycast(Vector3 offsetScale, Vector3 origin, Vector3 direction, ref RaycastHit hit, Charge charge, int layerMask) {
		// Tileset keys and materials are swapped only when the charge really changes, not on every
		// re-aim.
		if (appliedCharge != charge) {
			appliedCharge = charge;
			SwitchCharge(charge);
		}
		
		var rot = Quaternion.AngleAxis(90f, Vector3.forward);
		
		// Extra ray starts, offset from the origin up to 0.5 units before rotation and excluding
		// the origin itself, then rotated 90 degrees about Z to sit beside the beam axis.
		var forwardOffsets =
			from v in Vector3.zero.Loop(Vector3.up, 0.25f).TakeWhile(v => v.y <= 0.5f)
			where v.y != 0f || v.z != 0f
			select rot * v;
		
		// Each hit shortens the search distance, so later rays only look closer than the nearest
		// hit so far. The central ray from origin reuses that range. If it misses, the target
		// still lands at the shortened distance.
		var cumulativeDistance = range;
		var didHit = false;
		foreach (var offset in forwardOffsets) {
			if (cumulativeDistance != 0f) {
				// A hit at distance zero sets the range to 0, and every remaining ray is skipped.
				didHit = Physics.Raycast(origin + offset, direction, out hit, cumulativeDistance, layerMask);
				if (didHit) {
					cumulativeDistance = hit.distance;
					Debug.DrawLine(origin + offset, hit.point, Color.red, 0.4f);
				}
			}
		}
		if (cumulativeDistance != 0f)
			didHit = Physics.Raycast(origin, direction, out hit, cumulativeDistance, layerMask);
		
		if (didHit) {
			target = hit.point;
		} else {
			target = origin + (cumulativeDistance * direction);
		}
		
		// A zero range means the beam starts inside something it would hit; the beam is then left
		// where it was.
		if (cumulativeDistance != 0) {
			raycastFail = false;

			Reposition(offsetScale, origin, target);
			beamAnimation.Refresh();
		} else {
			// The message is logged only on the first failure of a run of failures.
			if (!raycastFail) {
				Debug.Log("Raycast failed. Player might be standing within a collider which rays would hit.", hit.rigidbody);
			}
			raycastFail = true;
		}
	}
	
	/// <summary>
	/// The angle is measured from the horizontal facing axis given by the sign of offsetScale.x and
	/// made negative when the target is lower. For example, facing right with the target straight
	/// up gives 90. rot1 multiplies by offsetScale.x to mirror the offsets for a beam facing left.
	/// </summary>
	public void Reposition(Vector3 offsetScale, Vector3 origin, Vector3 target) {
		var offsetNormal = new Vector3(offsetScale.x, 0, 0);
		var theAngle = Vector3.Angle(offsetNormal, target - origin);
		if (target.y < origin.y - 0.01f) theAngle *= -1;
		
		var rot = Quaternion.AngleAxis(theAngle, Vector3.forward);
		var rot1 = Quaternion.AngleAxis(offsetScale.x * theAngle, Vector3.forward);
		
		// Squared distances are compared: under 0.7 units only the splash shows, under 1 unit the
		// middle piece and splash show, and past that all four pieces show.
		var dist = (origin - target).sqrMagnitude;
		if (dist < 0.7f * 0.7f) {
			startAnimationRend.enabled = false;
			beamAnimationRend.enabled = false;
			endAnimationRend.enabled = false;
			endSplashAnimationRend.enabled = true;
		} else if (dist < 1f * 1f) {
			startAnimationRend.enabled = false;
			beamAnimationRend.enabled = true;
			endAnimationRend.enabled = false;
			endSplashAnimationRend.enabled = true;
		} else {
			startAnimationRend.enabled = true;
			beamAnimationRend.enabled = true;
			endAnimationRend.enabled = true;
			endSplashAnimationRend.enabled = true;
		}
		
		// Only the horizontal part of the rotated offset is kept, so the start moves 0.55 units
		// toward the facing side.
		var offset = rot * new Vector3(offsetScale.x * 0.55f, 0);
		offset.y = 0;
		origin += offset;
		var position = Vector3.Lerp(origin, target, 0.5f);
		beamTransform.position = position;
		beamTransform.rotation = rot;
		// The middle piece spans the shifted origin to the target. A 6 unit span gives
		// localScale.x 2, which the parent's scale of 3 brings back to 6.
		beamTransform.localScale = new Vector3(((origin - target).magnitude) / scale, 1f, 1f);
		
		startTransform.position = origin;
		startTransform.rotation = rot;
		startAnimation.RewriteUVsHack();

		// The end piece sits 1.5 units past the target along the mirrored direction, and the
		// splash sits 0.4 units back from it.
		endTransform.position = target + (rot1 * new Vector3(scale * offsetScale.x * 0.5f, 0));
		endTransform.rotation = rot;
		endAnimation.RewriteUVsHack();
		
		endSplashTransform.position = target + (rot1 * new Vector3(-0.4f * offsetScale.x, 0));
		endSplashTransform.rotation = rot;
		endSplashAnimation.RewriteUVsHack();
	}
}
