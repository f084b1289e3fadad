/*
 * Tracks which objects touch this box-shaped rigidbody in eight 45-degree directions and turns
 * that into ground, ceiling, push, climb and grace queries plus listener events. Collision
 * callbacks sort each contact normal into a direction and keep one list per direction. A removal
 * stamps a grace time and remembers the departing rigidbody, so a brief loss can still be
 * forgiven. GetSurroundingsData merges the lists into cached ground and ceiling data, rebuilt only
 * after a change flag or a facing switch. A coroutine marks the tables dirty every graceDuration
 * seconds; the next FixedUpdate purges destroyed ground objects and opens one step of
 * OnCollisionStay reclassification. Callbacks call the listener directly, so SetListener must come
 * first.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof (BoxCollider))]
[RequireComponent (typeof (Rigidbody))]
public partial class ContactAwareBody : SceneBehaviour {
	[System.NonSerialized]
	public const float graceDuration = 0.2f;
	private IContactAware listener;
	
	[System.NonSerialized]
	public const int numDirections = 8;
	[System.NonSerialized]
	public const int Right = 0, AboveRight = 1, Above = 2, AboveLeft = 3, Left = 4, BeneathLeft = 5, Beneath = 6, BeneathRight = 7;
	private System.Collections.Generic.List<GameObject>[] objectsInContactAt; // one list per direction
	/// <summary>
	/// Rigidbody of the object that most recently left each direction; ContactData falls back to it
	/// while that direction is empty.
	/// </summary>
	private Rigidbody[] latestGraceContact;
	/// <summary>
	/// Time.time when each direction last lost an object; 0 after it gains one or after
	/// CleanGroundGraces, and 0 makes GroundGracing false once the game has run longer than
	/// graceDuration.
	/// </summary>
	private float[] graceContactTime;
	
	private BoxCollider boxCollider;
	// Holding this here mostly for performance reasons
	private Transform localTransform;
	
	/// <summary>
	/// Raised by the coroutine; FixedUpdate turns it into checkCollisions for a single physics
	/// step.
	/// </summary>
	private bool dirtyCollisions;
	private bool checkCollisions = false;
	
	/// <summary>
	/// Invalidates surroundingsCache; the facing the cache was built for is checked as well.
	/// </summary>
	private bool surroundingsChanged;
	private bool surroundingsCacheFacingLeft;
	private SurroundingsData surroundingsCache;
	 
	public ContactAwareBody () {
		// Allocated in the constructor, so the tables exist before Awake and before any collision
		// callback.
		objectsInContactAt = new System.Collections.Generic.List<GameObject>[] {
			new System.Collections.Generic.List<GameObject>(), // Right = 0 
			new System.Collections.Generic.List<GameObject>(), // Up+Right = 1 
			new System.Collections.Generic.List<GameObject>(), // Up = 2
			new System.Collections.Generic.List<GameObject>(), // Up+Left = 3
			new System.Collections.Generic.List<GameObject>(), // Left = 4
			new System.Collections.Generic.List<GameObject>(), // Down+Left = 5
			new System.Collections.Generic.List<GameObject>(), // Down = 6
			new System.Collections.Generic.List<GameObject>() // Down+Right = 7
		};
		
		latestGraceContact = new Rigidbody[numDirections];
		graceContactTime = new float[numDirections];
		
		// Starts dirty so the first GetSurroundingsData call builds the cache.
		surroundingsChanged = true;
		surroundingsCacheFacingLeft = true;
	}
	
	public void SetListener (IContactAware l) {
		listener = l;
	}
	
	public SurroundingsData GetSurroundingsData(bool turnedLeft) {
		SurroundingsData result;
		if (!(this.surroundingsChanged) && (turnedLeft == this.surroundingsCacheFacingLeft)) {
			result = this.surroundingsCache;
		} else {
			int up = Above;
			int down = Beneath;
			int front;
			int frontBeneath;
			int backBeneath;
			int backAbove;
			int frontAbove;
			// Facing picks which diagonals are front and back; facing left, for example, front is
			// Left and frontBeneath is BeneathLeft.
			if (turnedLeft) {
				front = Left;
				frontBeneath = BeneathLeft;
				backBeneath = BeneathRight;
				backAbove = AboveRight;
				frontAbove = AboveLeft;
			} else {
				front = Right;
				frontBeneath = BeneathRight;
				backBeneath = BeneathLeft;
				backAbove = AboveLeft;
				frontAbove = AboveRight;
			}
			// Ground and ceiling each prefer the straight contact, then fall back to the diagonals
			// via _mergeContacts.
			ContactData ground = this._mergeContacts(down, frontBeneath, backBeneath);
			ContactData ceiling = this._mergeContacts(up, backAbove, frontAbove);
			this.surroundingsCacheFacingLeft = turnedLeft;
			this.surroundingsChanged = false;
			result = (this.surroundingsCache = new SurroundingsData {
				ground = ground,
				ceiling = ceiling,
				frontDirection = front
			});
		}
		
		return result;
	}
	
	public bool IsGrounded() {
		// Only the first entry of each lower list is checked; a destroyed first entry tests false,
		// so the next list is tried.
		GameObject bottomContact = this._rawContact (Beneath);
		if (!bottomContact) bottomContact = this._rawContact (BeneathRight);
		if (!bottomContact) bottomContact = this._rawContact (BeneathLeft);
		return bottomContact ? true : false;
	}
	
	public bool GroundGracing() {
		// Example: ground lost at 5.0 s; at 5.15 s t is 4.95 < 5.0, so gracing; at 5.25 s t is
		// 5.05, so not.
		float t = Time.time - ContactAwareBody.graceDuration;
		return t < graceContactTime[Beneath] || t < graceContactTime[BeneathRight] || t < graceContactTime[BeneathLeft];
	}
	
	/// <summary>
	/// Only the side the body faces, taken from the sign of localScale.x, can push, and any live
	/// object in that list is enough.
	/// </summary>
	public bool CanPush (long d) {
		foreach (GameObject o in this.objectsInContactAt[d]) {
			if (o) {
				if ((d == Right) && (this.transform.localScale.x > 0))
					return true;
				if ((d == Left) && (this.transform.localScale.x < 0))
					return true;
			}
		}
		return false;
	}
	public bool CanClimb (long d) {
		// Top is pivot y plus half the scaled box height; with y 2, scale 1 and size 2, top is 3,
		// so an object whose top lies in [2, 3] qualifies.
		float top = this.transform.position.y + this.transform.lossyScale.y * this.boxCollider.size.y * 0.5f;
		return CanClimbIfTop (d, top, this.transform.position.y);
	}
	public bool CanClimbUp (long d) {
		// Same as CanClimb with the top raised by 0.05, which also accepts ledges slightly above
		// the body.
		float top = this.transform.position.y + this.transform.lossyScale.y * this.boxCollider.size.y * 0.5f + 0.05f;
		return CanClimbIfTop (d, top, this.transform.position.y);
	}
	/// <summary>
	/// True if an object touching side d has its top between bottomY and top, a ledge low enough
	/// to climb onto.
	/// </summary>
	public bool CanClimbIfTop (long d, float top, float bottomY) {
		foreach (GameObject o in this.objectsInContactAt[d]) {
			if (o && o.collider) {
				float objectTop = o.collider.bounds.max.y;
				if (objectTop <= top && objectTop >= bottomY)
					return true;
			}
		}
		return false;
	}
	
	public void Awake () {
		this.boxCollider = this.collider as BoxCollider;
		this.localTransform = transform;
	}
	
	private void _checkCollisionForContact (Collision collision) {
		// Table that specifies if this direction has been checked for this collision.
		var checksForDirection = new bool[numDirections];
		
		// Each direction is 45 degrees. Offset the angle by half so they fall into intervals properly.
		float degrees = 45f;
		float halfOffset = degrees / 2f;
		
		foreach (ContactPoint c in collision.contacts) {
			// The angle from Vector3.left lies in 0 to 180; the sign of normal.y picks the upper
			// or lower half of the circle.
			float angleDegrees = Vector3.Angle(Vector3.left, c.normal);
			int checkDirection;
			
			if (c.normal.y < 0) {
				// Example: normal (0,-1,0) gives angle 90, and (90+22.5)/45 truncates to 2, which
				// is Above.
				checkDirection = (int)((angleDegrees + halfOffset) / degrees);
			} else {
				// Normal (0,1,0) gives 8-2 = 6, Beneath; normal (-1,0,0) gives angle 0, so 8,
				// which the modulo wraps to 0, Right.
				checkDirection = ((numDirections - (int)((angleDegrees + halfOffset) / degrees)) % numDirections);
			}
			
			// Sides always count; an upper direction counts only if the contact point is at or
			// above the pivot, a lower one only if it is below. One qualifying point is enough to
			// mark a direction.
			checksForDirection[checkDirection] =
				checksForDirection[checkDirection] ||
				(checkDirection == Left || checkDirection == Right) ||
					( 
						(checkDirection == AboveRight || checkDirection == Above || checkDirection == AboveLeft) && 
						(localTransform.position.y <= c.point.y)
					) ||
					( 
						(checkDirection == BeneathLeft || checkDirection == Beneath || checkDirection == BeneathRight) && 
						(localTransform.position.y > c.point.y)
					);
				
		}
		
		// Syncs the lists to this collision: a gain resets grace to 0, a loss stamps the grace
		// time and rigidbody, and either one dirties the surroundings cache.
		foreach (int direction in Boo.Lang.Builtins.range(numDirections)) {
			if (checksForDirection[direction]) {
				if (!objectsInContactAt[direction].Contains(collision.gameObject)) {
					objectsInContactAt[direction].Add(collision.gameObject);
					this.graceContactTime[direction] = 0;
					
					surroundingsChanged = true;
				}
			} else {
				if (objectsInContactAt[direction].Contains(collision.gameObject)) {
					objectsInContactAt[direction].Remove(collision.gameObject);
					this.graceContactTime[direction] = Time.time;
					this.latestGraceContact[direction] = collision.rigidbody;
					
					surroundingsChanged = true;
				}
			}
		}
	}
	
	private GameObject _rawContact (long d) {
		// The first object wins; returns null when the list is empty.
		return (this.objectsInContactAt[d].Count > 0) ? this.objectsInContactAt[d][0] : null;
	}
	
	/// <summary>
	/// A null ob gives contact false. Friction is 0.109 unless a FlyingCarpetSurface supplies its
	/// own, and the rigidbody falls back to the one last lost in d.
	/// </summary>
	private ContactData _contact (GameObject ob, long d) {
		bool hasContact = false;
		AntiStopAnimationSurface asAnim = null;
		FlyingCarpetSurface flyingCarpet = null;
		Rigidbody ob_rigidbody = null;
		if (ob) {
			hasContact = true;
			asAnim = ob.GetComponent<AntiStopAnimationSurface>();
			flyingCarpet = ob.GetComponent<FlyingCarpetSurface>();
			ob_rigidbody = ob.GetComponent<Rigidbody>();
		}
		
		float friction;
		if (flyingCarpet) {
			friction = flyingCarpet.friction;
		} else {
			friction = 0.109f;
		}

		ContactData result = new ContactData {
			antiStop = asAnim,
			contact = hasContact,
			friction = friction,
			graceTime = this.graceContactTime[d],
			rigidbody = ob_rigidbody ? ob_rigidbody : this.latestGraceContact[d]
		};
		return result;
	}
	
	/// <summary>
	/// Returns the direction indices whose first object differs before and after classification,
	/// whether it was gained or lost.
	/// </summary>
	private Boo.Lang.List _acceptNewContacts (Collision collision) {
		//Hacky way to grab a snapshot of contacts
		var objectsInContactsAt = new GameObject[] {
			this._rawContact(Right),
			this._rawContact(AboveRight),
			this._rawContact(Above),
			this._rawContact(AboveLeft),
			this._rawContact(Left),
			this._rawContact(BeneathLeft),
			this._rawContact(Beneath),
			this._rawContact(BeneathRight)
		};
		
		this._checkCollisionForContact(collision);
		
		var contactsAt = new GameObject[] {
			this._rawContact(Right),
			this._rawContact(AboveRight),
			this._rawContact(Above),
			this._rawContact(AboveLeft),
			this._rawContact(Left),
			this._rawContact(BeneathLeft),
			this._rawContact(Beneath),
			this._rawContact(BeneathRight)
		};
		
		var witness = new Boo.Lang.List();
		foreach (int contactIdx in Boo.Lang.Builtins.range(numDirections)) {
			if (objectsInContactsAt[contactIdx] != contactsAt[contactIdx]) {
				witness.Add(contactIdx);
			}
		}
		return witness;
	}
	
	/// <summary>
	/// The center contact wins. With both diagonals, friction is averaged (0.109 and 0.3 give
	/// 0.2045), grace is the later one, and the rigidbody comes from the second argument's
	/// direction. With no contact at all, the result has contact false and carries downDirection's
	/// grace and lost rigidbody.
	/// </summary>
	private ContactData _mergeContacts (long centerDirection, long upDirection, long downDirection) {
		GameObject centerContact = this._rawContact(centerDirection);
		if (centerContact) {
			// We're equal contact from both directions. Just grab one.
			return this._contact(centerContact, centerDirection);
		} else {
			GameObject upContact = this._rawContact(upDirection);
			GameObject downContact = this._rawContact(downDirection);
			if (upContact && downContact) {
				// Everything is entirely grounded (or on the ceiling). Merge.
				ContactData upData = this._contact(upContact, upDirection);
				ContactData downData = this._contact(downContact, downDirection);
				
				ContactData result = new ContactData {
					antiStop = upData.antiStop || downData.antiStop,
					contact = true,
					speed = (upData.speed + downData.speed) / 2f,
					friction = (upData.friction + downData.friction) / 2f,
					graceTime = Mathf.Max(upData.graceTime, downData.graceTime),
					rigidbody = upData.rigidbody ? upData.rigidbody : this.latestGraceContact[upDirection]
				};
				return result;
			} else {
				return upContact ? this._contact(upContact, upDirection) : this._contact(downContact, downDirection);
			}
		}
	}
	

	public void OnCollisionEnter (Collision collision) {
		// Side contacts count as front only on the side the body faces.
		foreach (int direction in this._acceptNewContacts(collision)) {
			if (direction == Above) {
				this.listener.OnCeilingContact();
			} else if (direction == Beneath) {
				this.listener.OnGroundContact();
			} else if ((direction == Right) && (this.transform.localScale.x > 0)) {
				this.listener.OnFrontContact();
			} else if ((direction == Left) && (this.transform.localScale.x < 0)) {
				this.listener.OnFrontContact();
			}
		}
	}
	 
	public void Start () {
		StartCoroutine(this.AnnounceCollisionChecks());
	}
	
	public IEnumerator AnnounceCollisionChecks () {
		// Runs for the component's lifetime, raising the dirty flag every graceDuration seconds.
		while (true) {
			this.dirtyCollisions = true;
			yield return new WaitForSeconds(graceDuration);
		}
	}
	
	public void FixedUpdate()
	{
		// Cleared every step and set only in the step that consumed the dirty flag, so stay
		// callbacks reclassify about every 0.2 seconds.
		this.checkCollisions = false;
		if (this.dirtyCollisions) {
			this.CleanContactTables();
			this.dirtyCollisions = false;
			this.checkCollisions = true;
		}
	}
	
	public void OnCollisionStay (Collision collision)
	{
		if (this.checkCollisions)
		{
			// Only a change from grounded to not grounded is reported; gaining ground here sends
			// nothing.
			bool groundedBefore = IsGrounded ();
			this._checkCollisionForContact (collision);
			bool groundedNow = IsGrounded ();
			if (groundedBefore && !groundedNow)
				listener.OnGroundContactLost ();
		}
	}
	
	public void OnCollisionExit (Collision collision) {
		bool groundedBefore = this.IsGrounded();

		// Removes the object from every direction, stamping grace and the lost rigidbody wherever
		// it was present; the cache is marked stale even if nothing was removed.
		foreach (int direction in Boo.Lang.Builtins.range(numDirections)) {
			if (objectsInContactAt[direction].Remove(collision.gameObject)) {
				graceContactTime[direction] = Time.time;
				latestGraceContact[direction] = collision.rigidbody;
			};
		}
		
		bool groundedNow = this.IsGrounded();
		if (groundedBefore && !groundedNow) {
        	listener.OnGroundContactLost();
		}
		
		surroundingsChanged = true;
	}
	
	public void OnCollisionDisable (GameObject o) {
		bool groundedBefore = this.IsGrounded();

		// Same as OnCollisionExit, but the caller passes the object directly.
		foreach (int direction in Boo.Lang.Builtins.range(numDirections)) {
			if (objectsInContactAt[direction].Remove(o)) {
				graceContactTime[direction] = Time.time;
				latestGraceContact[direction] = o.rigidbody;
			};
		}
		
		bool groundedNow = this.IsGrounded();
		if (groundedBefore && !groundedNow) {
        	listener.OnGroundContactLost();
		}
		surroundingsChanged = true;
	}
	
	public override void OnSceneEnter () {
		base.OnSceneEnter();
		// Clears only the lower lists and the ground graces, so the body enters neither grounded
		// nor gracing; side and ceiling lists stay.
		this.objectsInContactAt[Beneath].Clear();
		this.objectsInContactAt[BeneathLeft].Clear();
		this.objectsInContactAt[BeneathRight].Clear();
		this.CleanGroundGraces();
		surroundingsChanged = true;
	}
	
	public void CleanGroundGraces () {
		this.graceContactTime[Beneath] = 0;
		this.graceContactTime[BeneathLeft] = 0;
		this.graceContactTime[BeneathRight] = 0;
		// Also zeroes grace in an existing cached ground, because this method alone does not mark
		// the cache stale.
		if ((surroundingsCache != null) && (surroundingsCache.ground != null)) {
			surroundingsCache.ground.graceTime = 0;
		}
	}
	
	/// <summary>
	/// Removes the destroyed ground objects, which no exit callback removes, from each list.
	/// </summary>
	public void CleanContactTables () {
		// Unity's bool test is false for destroyed objects, so these entries are removed.
		int removed = this.objectsInContactAt[Beneath].RemoveAll (o => !o);
		removed += this.objectsInContactAt[BeneathLeft].RemoveAll (o => !o);
		removed += this.objectsInContactAt[BeneathRight].RemoveAll (o => !o);
		if (removed > 0) surroundingsChanged = true;
	}
}
