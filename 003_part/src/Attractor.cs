/*
 * Applies magnet-like forces and glow between charged objects. Awake finds the rigidbody (its own,
 * or an ancestor's, which marks it compound), computes box corners and size, and hands one
 * neighbour register to every child AttractorProximity, which fills it from triggers. FixedUpdate
 * walks that register each physics step, pushing this body and the neighbour with equal and
 * opposite forces and feeding glow into both MagneticBuffers. Charge changes from hand hits,
 * resets and scene exit are pushed to listeners, among them the child Glow.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public partial class Attractor:SceneBehaviour {

public Charge charge;
public bool chargeable;
public FieldShape fieldShape;
public float strength;
/// <summary>
/// Scales the glow this attractor gives a neighbour; the neighbour's own value scales the glow this
/// one receives.
/// </summary>
public float visualAffectiveness;
/// <summary>
/// When true, OnSceneInit and OnSceneExit leave enabled untouched.
/// </summary>
public bool ignoreSceneState;

Vector2 _size;
Vector2[] _verts;

BoxCollider box;
Rigidbody localBody;
/// <summary>
/// True when the rigidbody belongs to an ancestor; forces are then applied at this transform's
/// position.
/// </summary>
bool isCompound;
Transform localTransform;
AttractorNeighbourRegister neighbours;
MagneticBuffer magneticBuffer;
Glow glow;

[SerializeField]
List<IAttractorListener> listeners;

	public Attractor()
	{
		listeners=new List<IAttractorListener>();
		cachedMaxStrengthObjects=new List<Attractor>();
		cachedMaxStrengthValues=new List<MaxStrengthCache>();
	}

/// <summary>
/// Result of StrongestAttractionStrengthNearBody for one box neighbour, with the two sizes it was
/// computed from so a size change triggers recomputation.
/// </summary>
[System.Serializable]public class MaxStrengthCache {
	public float strength;
	public Vector2 self_size;
	public Vector2 other_size;
}

/// <summary>
/// Charge read in Awake; OnSceneExit restores it.
/// </summary>
Charge standardCharge;
/// <summary>
/// Parallel to cachedMaxStrengthValues: index i in one matches index i in the other.
/// </summary>
List<Attractor> cachedMaxStrengthObjects;
List<MaxStrengthCache> cachedMaxStrengthValues;

	public void Awake()
	{		
		localTransform = transform;
		// InitLocalbody walks localTransform's parents, so localTransform must be set first.
		InitLocalbody();
		standardCharge=charge;
		AttachGlowIfNeeded();
		
		magneticBuffer=this.GetComponent<MagneticBuffer>();
		// Without a rigidbody no box is read, so UpdateVertsAndSize falls back to the standard
		// square.
		if (localBody) box= GetComponent<BoxCollider>();
		UpdateVertsAndSize();
		// One register shared by all child detectors, so a trigger on any of them feeds the list
		// FixedUpdate walks.
		neighbours=new AttractorNeighbourRegister();
		foreach(var neighbourDetector in GetComponentsInChildren<AttractorProximity>()) {
			neighbourDetector.neighbours=neighbours;
		}
	}

	public bool isKinematic {
		get {
			return localBody.isKinematic;
		}
	}
	
	/// <summary>
	/// Replaces listeners with a copy of activeListeners and returns true when that dropped
	/// entries.
	/// </summary>
	public bool CleanListeners()
	{
		var oldCount=listeners.Count;
		listeners=new List<IAttractorListener>(activeListeners);
		return oldCount>listeners.Count;
	}
	
	/// <summary>
	/// Own rigidbody first; otherwise the nearest ancestor with one, which sets isCompound.
	/// </summary>
	public void InitLocalbody()
	{
		localBody=rigidbody;
			if (localBody) return;
		for(Transform par=localTransform.parent; !localBody && par; par=par.parent) {			
			localBody=par.rigidbody;
		}
		if (localBody) isCompound=true;
	}
	
	/// <summary>
	/// Corners are in unscaled local space, ordered (-,-), (-,+), (+,+), (+,-) around the box
	/// centre; size is scaled and made positive, e.g. box (2,1) with scale (-3,2) gives (6,2).
	/// </summary>
	public void UpdateVertsAndSize() {
		
		if (box) {
			var halfH=box.size.y*0.5f;
			var halfW=box.size.x*0.5f;
			var offX= box.center.x;
			var offY= box.center.y;
			_verts=new Vector2[] {
				new Vector2(offX-halfW, offY-halfH),
				new Vector2(offX-halfW, offY+halfH),
				new Vector2(offX+halfW, offY+halfH),
				new Vector2(offX+halfW, offY-halfH)
			};
			
			_size=Vector2.Scale((Vector2)localTransform.localScale, new Vector2(box.size.x,box.size.y));
			_size=new Vector2(Mathf.Abs(_size.x),Mathf.Abs(_size.y));
		} else {
			_verts=MathOfPlanes.StandardSquare;
			_size=localTransform.localScale;
			_size=new Vector2(Mathf.Abs(_size.x),Mathf.Abs(_size.y));
		}
	}
	
	public void AddListener(IAttractorListener l) {
		if (!listeners.Contains(l)) listeners.Add(l);
	}

	public void AttachGlowIfNeeded() {
		
		// Looks for a child Glow when none is set or the set one is not listening yet.
		if (!glow || !listeners.Contains(glow)) {
			var g=GetComponentInChildren<Glow>();
			if (g) SetGlow(g);
		}
	}

	/// <summary>
	/// A MagneticBuffer is ensured here because FixedUpdate reads its Strength whenever a glow is
	/// set.
	/// </summary>
	public void SetGlow(Glow g) {
		glow=g;
		glow.OnChargeReset(this.charge);
		magneticBuffer=GetComponent<MagneticBuffer>();	
		if (!magneticBuffer) magneticBuffer=gameObject.AddComponent<MagneticBuffer>();
		AddListener(glow);
	}

	/// <summary>
	/// Listeners hear only real changes, with old and new charge.
	/// </summary>
	public void SetCharge(Charge c) {
		if (charge!=c) {
			var old=charge;
			charge=c;
			foreach(var l in listeners)
				l.OnChargeChange(old, c);
		}
	}
	
	public void SetChargeable(bool a) {
		if (chargeable!=a) {
			chargeable=a;
			foreach(var l in listeners)
				l.OnChargeableChange(chargeable);
		}		
	}

	/// <summary>
	/// Unlike SetCharge, notifies even when the charge is unchanged.
	/// </summary>
	public void ChargeReset(Charge c) {
		charge=c;
		foreach(var l in listeners)
			l.OnChargeReset(c);		
	}

	public override void OnSceneInit ()
	{
		if (!ignoreSceneState)
		enabled=false;
	}
	
	public override void OnSceneEnter ()
	{
		base.OnSceneEnter ();
	}
	
	public override void OnSceneExit ()
	{
		ChargeReset(standardCharge);
		if (!ignoreSceneState)
		enabled=false;
	}
	
	/// <summary>
	/// A ChargeHand wins over a StaffChargeHand, and counts only while Delivering; the new charge
	/// comes from MathOfMagnets.ChargeWith.
	/// </summary>
	public void OnTriggerEnter(Collider collider) {
		
		if (!chargeable) return;

		var hand = collider.GetComponent<ChargeHand>();
		StaffChargeHand sCHand = null;
		if (!hand) sCHand=collider.GetComponent<StaffChargeHand>();
		
		if (hand) {
			if (hand.Delivering()) {
				ImpactJingle(hand.transform.position, hand.charge);
				Player.player.OnPunchHit(hand.charge);
				SetCharge(MathOfMagnets.ChargeWith(charge, hand.charge));
			} else {
				Debug.Log ("Physics engine bug. OnTriggerEnter when collider is inactive");
			}
		} else if (sCHand) {
			SetCharge(MathOfMagnets.ChargeWith(charge, sCHand.charge));
		}
		
	}
	
	public void ImpactJingle(Vector3 p, Charge c) {
		var impactObject=Instantiate(GameConfig.config.chargeImpact, p, Quaternion.identity) as Component;
		var impact=impactObject.GetComponent<ChargeImpact>();
		
		// Charges other than Positive and Negative keep default(Color), transparent black.
		Color col=default(Color);
		if (c==Charge.Positive) {
			col=ColorConfig.config.positiveColor;
		} else if (c==Charge.Negative) {
			col=ColorConfig.config.negativeColor;
		}
		impact.renderer.material.SetColor("_TintColor",col);
	}
	
	public Vector2 size {
		get {
			return _size;
		}
	}
	
	public Vector2[] verts {
		get {
			return _verts;
		}
	}
	
	/// <summary>
	/// Compound bodies take the force at this attractor's position, so an off-centre part also
	/// turns the body; with no body nothing happens.
	/// </summary>
	public void AddForce(Vector2 f) {
		if (isCompound) {
			localBody.AddForceAtPosition(f, localTransform.position);	
		} else {
			if (localBody) localBody.AddForce(f);		
		}
	}
	
	// divert actual via function
	public void AttractByProximity(Vector2 f) {
		AddForce(f);
	}
	
	public void AttractByProximity(Vector2 f, Vector2 p) {
		
		localBody.AddForceAtPosition (f, p);
	}
	
	public void GlowByProximity(float s) {
		
		if (magneticBuffer) magneticBuffer.AddDynamicStrength(s);
	}
	
	public override void FixedUpdate() {
		// Glow fades with whatever strength the buffer holds this step.
		if (glow) glow.alpha=magneticBuffer.Strength();
		foreach(var att in neighbours) {
			var attractorNeighbour=(Attractor)att.attractor;
			
			var myfac=MathOfMagnets.ChargeFactor(charge,attractorNeighbour.charge);
			var whatsmyStrength=strength*attractorNeighbour.strength;

			// Pairs with zero charge factor or zero combined strength are skipped, as are
			// neighbours whose field is not circular.
			if (myfac!=0 && whatsmyStrength != 0) {				
			if (attractorNeighbour.fieldShape==FieldShape.Circular) {
				
				// When both bodies are kinematic, neither moves. The size of the relative strength
				// computed once is reused with the current charge factor, and only the glow runs.
				bool isCached=isKinematic && attractorNeighbour.isKinematic;
				
				// The cached path applies no force and only refreshes glow.
				if (isCached && att.cached) {
					if (att.glowing) {
						// do visual glow effect
						GlowByProximity(attractorNeighbour.visualAffectiveness*-myfac*att.cached_relative_strength);
	                   
	                    // reciprocal visual glow
						attractorNeighbour.GlowByProximity(visualAffectiveness*-myfac*att.cached_relative_strength);
					} 
				} else {
					var pos1=localTransform.position;
						var thissize=size;
					
						var pos2=attractorNeighbour.localTransform.position;
						var othersize=attractorNeighbour.size;
						
						Vector2 thrust=default(Vector2);
						float strong=default(float);
						
						// Circular self: half the point attraction, capped by half the smaller
						// summed extent, e.g. sizes (2,1) and (4,3) give min(6,4)/2 = 2.
						if (fieldShape == FieldShape.Circular) {
							// do gravity
							thrust=0.5f*MathOfMagnets.AttractionOfPoint(pos1, pos2);	
							strong=MathOfMagnets.StrongestAttractionStrengthNearPoint(
								0.5f*Mathf.Min(thissize.x+othersize.x, thissize.y+othersize.y));				
						} else {
								// Box self: positions go into this transform's rotated frame,
								// attraction is computed against this box, then rotated back.
								var rot=Quaternion.Inverse(localTransform.rotation);
							thrust=MathOfMagnets.AttractionOfBody(rot*pos1, rot*pos2, thissize);
							
							thrust=localTransform.rotation*thrust;
								int idx=cachedMaxStrengthObjects.IndexOf(attractorNeighbour);
								if (idx==-1) {
									// Add to cache
									var maxStrengthCache=new MaxStrengthCache();
									
									maxStrengthCache.self_size=thissize;
									maxStrengthCache.other_size=othersize;
									maxStrengthCache.strength=MathOfMagnets.StrongestAttractionStrengthNearBody(thissize, othersize);
									
									strong=maxStrengthCache.strength;
									
									cachedMaxStrengthValues.Add(maxStrengthCache);
									cachedMaxStrengthObjects.Add(attractorNeighbour);
								} else {
									var maxStrengthCache=cachedMaxStrengthValues[idx];
									
									if (thissize!=maxStrengthCache.self_size || othersize!=maxStrengthCache.other_size) {
										maxStrengthCache.self_size=thissize;
										maxStrengthCache.other_size=othersize;
										maxStrengthCache.strength=MathOfMagnets.StrongestAttractionStrengthNearBody(thissize, othersize);											
									}
									
									strong=maxStrengthCache.strength;
								}								 
						}
						
						// Clamped to the cap before the charge factor sets the sign.
						thrust=Vector3.ClampMagnitude(thrust, strong);
						thrust*=myfac;
						
						// Ratio of applied to maximum thrust, e.g. clamped length 1, cap 2, factor
						// -1 gives -0.5.
						var myrelativestr=myfac*thrust.magnitude/strong;
						
						// increase for interesting effect
						thrust*=75;
						
						// Only neighbours registered as attracted receive forces; glowing-only
						// ones just glow.
						if (att.attracted) {
					
						// extra. TORQUE
						if(!((localBody.constraints & RigidbodyConstraints.FreezeRotationZ)==RigidbodyConstraints.FreezeRotationZ)) {
							var forcePoint=Vector3.Cross(Vector3.forward, pos2-pos1);
							var projectedThrust=Vector3.Project(thrust*whatsmyStrength, forcePoint);
							var torque=Vector3.Cross(pos2-pos1, projectedThrust);					
							
							if (!isKinematic) localBody.AddTorque(torque);
						}

						AttractByProximity(thrust*whatsmyStrength);
							
						// Add a balance thrust to the other guy
						// No visual effect from that event here
						attractorNeighbour.AttractByProximity(-thrust*whatsmyStrength);
						}
											
						if (att.glowing) {
							// do visual glow effect
							GlowByProximity(attractorNeighbour.visualAffectiveness*-myrelativestr);

							// reciprocal visual glow
							attractorNeighbour.GlowByProximity(visualAffectiveness*-myrelativestr);
						}					
						
						// Cache and remember the rel.str.
						if (isCached && !att.cached) {
							att.cached=true;
							att.cached_relative_strength=Mathf.Abs(myrelativestr);
						}
				}
				
			}
			}
		}
	}
}
