/*
 * Drives a bubble that plays its start animation and then flies toward the player. Once the
 * player's position lies inside its containment bounds, it pins the player's rigidbody to itself
 * and flies back to origin. FixedUpdate does all the moving, and GetPlayer and Return switch it
 * between chasing and returning. When it reaches origin while returning, it calls the king's
 * bubble sword slash. Speed grows with time since Awake and with lives the king has lost. Burst
 * ends it with an animation, and RemoveBubble ends it at once.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class KingAntiEscapeBubble : MonoBehaviour
{
	public float speed = 10.0f;
	public exSpriteAnimation[] allSprites;
	public float attackDistance = 3.0f;
	public Collider containmentCollider;
	public float addedForce = 10000.0f;
	public ForceMode forceMode;
	public GameObject bubbleHeatField;
	public GameObject bubbleHighLight;
	
	private Collider col;
	private Rigidbody localRigi;
	private Rigidbody playerRigid;
	private bool collidersOn = false;
	private bool chasePlayer;
	private bool canFetchPlayer = true;
	private bool kingIsAttacking;
	private bool updateSpring;
	private float startTime;
	private float startSpeed;
	private float addedSpeed;
	
	[HideInInspector]
	public bool atKing = true;
	
	[HideInInspector]
	public Transform origin;
	
	[HideInInspector]
	public King king;
	
	private bool canMove = false;
	private bool leftMovement = true;
	private float multiplier = 1.0f;
	
	public void Awake ()
	{
		localRigi = rigidbody;
		startTime = Time.time;
		startSpeed = speed;
	}
	
	public void Start ()
	{
		foreach (exSpriteAnimation a in allSprites)
		{
			a.Play("KingBubbleStart");
		}
		// Each life lost adds 0.1 to the multiplier. For example, livesLeft 4 gives 1.0 and
		// livesLeft 1 gives 1.3. This needs king to be set before Start runs.
		multiplier = 1 + 0.1f * (4 - king.livesLeft);
		// Uses the start clip length from the first sprite, so allSprites must not be empty.
		// Movement stays off until this wait ends.
		StartCoroutine(WaitForLoopAnimation(allSprites[0].GetAnimation("KingBubbleStart").length));
	}
	
	public IEnumerator WaitForLoopAnimation (float delay)
	{
		yield return new WaitForSeconds(delay);
		bubbleHeatField.SetActive(true);
		bubbleHighLight.SetActive(true);
		foreach (exSpriteAnimation a in allSprites)
		{
			a.Play("KingBubbleLoop");
		}
		canMove = true;
		GetPlayer();
	}
	
	public void FixedUpdate ()
	{
		if (Player.player && canMove)
		{
			// While the player is held, their rigidbody is snapped to the bubble's position every
			// physics step, but only while CanGetEaten returns true.
			if (updateSpring)
			{
				Vector3 v = Player.player.transform.position;
				
				if (Player.player.CanGetEaten())
					playerRigid.position = rigidbody.position;
			}
			
			// Speed rises by 1.3 for each second since Awake, plus 10 while returning, and the
			// total is scaled by multiplier. Example: startSpeed 10, 2 s elapsed, returning,
			// multiplier 1.1 gives (10 + 2.6 + 10) * 1.1 = 24.86.
			speed = (startSpeed + (Time.time - startTime) * 1.3f + addedSpeed) * multiplier;
			
			
			Vector3 moveVec = new Vector3();
			 
			// With a positive x scale this is true only if the player is at or left of the king's
			// x. With a negative scale it is true only if the player is at or right of it.
			bool validate = false;
			if (transform.localScale.x > 0 ){	if (Player.player.transform.position.x <= king.transform.position.x){ validate = true; }}
			if (transform.localScale.x < 0){	if (Player.player.transform.position.x >= king.transform.position.x){ validate = true; }}
			
			// It chases only while in chase mode and validate holds. In any other case it heads
			// for origin, which must be set by then.
			if (chasePlayer && validate == true)
				moveVec = Vector3.MoveTowards(localRigi.position, Player.player.transform.position, speed * Time.deltaTime);
			else moveVec = Vector3.MoveTowards(localRigi.position, origin.position, speed * Time.deltaTime);
			
			
			localRigi.MovePosition(moveVec);
			
			// Capture is tested with the player's pivot point against the collider's world bounds,
			// not with a collision event.
			bool playerInside = containmentCollider.bounds.Contains(Player.player.transform.position);
			// On the first frame inside, the player's velocity is zeroed and Return starts the
			// faster trip back. collidersOn keeps this branch from running again.
			if (!collidersOn && Player.player && playerInside == true)
			{
				updateSpring = true;
				collidersOn = true;
				if (!playerRigid) playerRigid = Player.player.rigidbody;
				playerRigid.velocity = Vector3.zero;
				
				Return();
			}
			else if (collidersOn && !playerInside)
			{
				// When the player leaves the bounds, the king's attack is aborted only if the
				// bubble had already arrived and validate holds. In every case the bubble resumes
				// chasing.
				if (atKing)
					if (validate == true)
						KingAbortAttack();
				GetPlayer();
				updateSpring = false;
				collidersOn = false;
			}
			// Needs an exact position match with origin. Setting atKing to true makes ArriveAtKing
			// run once per return.
			if (!atKing && !chasePlayer && transform.position == origin.position)
			{
				atKing = true;
				ArriveAtKing();
			}
		}
	}
	
	public void GetPlayer ()
	{
		addedSpeed = 0;
		chasePlayer = true;
		atKing = false;
	}
	
	public void Return ()
	{
		addedSpeed = 10;
		atKing = false;
		chasePlayer = false;
	}
	
	public void ArriveAtKing ()
	{
		king.BubbleSwordSlash();
	}
	public void KingAbortAttack ()
	{
		king.BubbleSwordAbort();
	}
	/// <summary>
	/// Stops movement and hides the effects. The object is then destroyed after the burst clip's
	/// length, taken from the first sprite.
	/// </summary>
	public void Burst ()
	{
		canMove = false;
		bubbleHeatField.SetActive(false);
		bubbleHighLight.SetActive(false);
		foreach (exSpriteAnimation a in allSprites)
		{
			a.Play("KingBubbleBurst");
		}
		StartCoroutine(WaitForDestroy(allSprites[0].GetAnimation("KingBubbleBurst").length));
	}
	
	public IEnumerator WaitForDestroy (float delay)
	{
		yield return new WaitForSeconds(delay);
		Destroy(gameObject);
	}
	
	public void RemoveBubble ()
	{
		Destroy(gameObject);
	}
}
