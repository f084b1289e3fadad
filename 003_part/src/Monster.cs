/*
 * Runs a walking creature as a state machine over CharacterState, fed by contact data from a
 * ContactAwareBody. FixedUpdate pushes a walking monster at capped momentum, turns it when blocked
 * or stuck, and shrinks its collider when pinned under a ceiling. Once it has landed and nearly
 * stopped spinning, it unfolds and resumes walking. Turn only starts the turn animation; EndTurn
 * flips the x scale and restarts walking, and nothing in this class calls it. A negative x scale
 * means facing left.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Monster : SceneBehaviour, IContactAware
{
	public float maxMomentum = 1.75f;

	public float maxForce = 20f;
	
	public bool willClamp = false;

	protected Transform localTransform;

	protected CharacterState state;

	protected MonsterAnimationController animationController;

	private ContactAwareBody contactAwareBody;
	
	private int restFrames;
	
	private int staleFrames;

	private Vector3 previousPos = Vector3.zero;
	
	private float clampedHeight;
	
	private float originalHeight;
	
	private bool forcedToTurn = false;
	
	private MonsterDirection forcedTurnDirection;
	
	public override void OnFrontContact ()
	{
		// Restricted to Walking, so contacts during the turn, which sets Turning, do not restart
		// it.
		if (state == CharacterState.Walking)
			Turn();
	}
	
	public override void OnCeilingContact ()
	{}
	
	public override void OnGroundContact ()
	{}
	
	public override void OnAirborne ()
	{}
	
	public override void OnUnfolding ()
	{}
	
	public override void OnTurning ()
	{}

	public override void OnGroundContactLost ()
	{
		// This guard makes the fold happen once per fall even though FixedUpdate calls this every
		// ungrounded step.
		if (state != CharacterState.Airborne && state != CharacterState.Delivering
			&& state != CharacterState.Unfolding && state != CharacterState.Dying) {
			state = CharacterState.Airborne;
			OnAirborne();
			animationController.Play(MonsterAnimations.fold);
		}
	}
	
	public void _delay (ICallable f)
	{
		// Runs f after 0.2 seconds on a coroutine.
		StartCoroutine(DelayedCall(f));
	}
	
	internal IEnumerator DelayedCall (ICallable f)
	{
		yield return new WaitForSeconds(0.2f);
		f.Call(new object[0]);
	}
	
	public void Unfold ()
	{
		if (state == CharacterState.Airborne) {
			state = CharacterState.Unfolding;
			OnUnfolding();
			animationController.Play(MonsterAnimations.unfold);
			_delay(new CallableAction(delegate() {
				// The state is rechecked because it may have changed during the 0.2 s delay.
				// StartWalking then only acts if the monster is Idle and grounded.
				if (state == CharacterState.Unfolding)
					state = CharacterState.Idle;
				StartWalking();
			}));
		}
	}

	public override void Awake ()
	{
		localTransform = this.transform;
		this.contactAwareBody = GetComponent<ContactAwareBody>();
		contactAwareBody.SetListener(this);
		this.animationController = GetComponent<MonsterAnimationController>();
		this.state = CharacterState.Idle;
		originalHeight = GetComponent<BoxCollider>().size.y;
		// The clamped collider is 60% of the original height, so a height of 1 becomes 0.6.
		clampedHeight = originalHeight * 0.6f;
	}

	public override void FixedUpdate ()
	{
		// Stale frames are walking steps that moved less than 0.01 units. More than 90 in a row,
		// or 1.8 s at a 0.02 s step, makes the monster turn around.
		if (state == CharacterState.Walking && staleFrames > 90) {
			staleFrames = 0;
			Turn();
		}
		BoxCollider collider = GetComponent<BoxCollider>();
		SurroundingsData surround = this.contactAwareBody.GetSurroundingsData(this.transform.localScale.x < 0);
		if (surround.ground.contact) {
			// && binds tighter than ||: clamping applies when the collider is already shortened,
			// or when willClamp is set and the ceiling is touched.
			if (collider.size.y < originalHeight || willClamp && surround.ceiling.contact) {
				if (state == CharacterState.Clamped) {
					if (surround.ceiling.contact) {
						var size = collider.size;
						size.y = clampedHeight;
						collider.size = size;
					}
					else {
						var size = collider.size;
						size.y = originalHeight;
						collider.size = size;
					}
				}
				else {
					StartClamped();
				}
			}else {
				if (state == CharacterState.Clamped) {
					this.state = CharacterState.Idle;
					var size = collider.size;
					size.y = originalHeight;
					collider.size = size;
					StartWalking();
				} else if (state == CharacterState.Walking) {
					if ((transform.position - previousPos).sqrMagnitude < 0.0001f) {
						staleFrames++;
					} else {
						staleFrames = 0;
					}
					// Momentum is measured relative to the ground's speed, so moving platforms are
					// accounted for.
					float momentum = rigidbody.mass * (rigidbody.velocity.x - surround.ground.speed.x);
					if (transform.localScale.x < 0) {
						// The force aims to reach the target momentum in one step, capped at
						// maxForce. With mass 1 at rest and a 0.02 s step, this wants 87.5 but is
						// capped to 20.
						float force = (-maxMomentum - momentum) / Time.fixedDeltaTime;
						rigidbody.AddForce(new Vector3(Mathf.Max(-maxForce, force), 0, 0));
					} else {
						float force = (maxMomentum - momentum) / Time.fixedDeltaTime;
						rigidbody.AddForce(new Vector3(Mathf.Min(force, maxForce), 0, 0));
					}
				} else if (state == CharacterState.Airborne) {
					// restFrames only counts grounded steps with z spin below 1 rad/s and is not
					// reset by spinning. The sixth such check unfolds the monster.
					if (restFrames > 4) {
						this.restFrames = 0;
						Unfold();
					} else if (Mathf.Abs(this.rigidbody.angularVelocity.z) < 1) {
						restFrames++;
					}
				}
			}
		}
		else {
			OnGroundContactLost();
		}
		previousPos = this.transform.position;
	}

	public void StartClamped ()
	{
		state = CharacterState.Clamped;
		animationController.Play(MonsterAnimations.clamped);
	}

	public void StartWalking ()
	{
		// Only an Idle monster on the ground starts walking. A pending forced direction is applied
		// by flipping the scale directly, with no turn animation.
		if (state == CharacterState.Idle && this.contactAwareBody.IsGrounded()) {
			if (forcedToTurn) {
				forcedToTurn = false;
				if (NeedTurn(forcedTurnDirection)) {
					var scale = transform.localScale;
					scale.x = -transform.localScale.x;
					transform.localScale = scale;
				}
			}
			state = CharacterState.Walking;
			staleFrames = 0;
			animationController.Play(MonsterAnimations.walk);
		}
	}
	
	public void ForceDirection (MonsterDirection direction)
	{
		// While walking, a wrong-facing monster turns at once. In any other state the direction is
		// stored until the next StartWalking.
		if (state == CharacterState.Walking) {
			if (NeedTurn(direction))
				Turn();
		} else {
			forcedToTurn = true;
			forcedTurnDirection = direction;
		}
	}
	
	/// <summary>
	/// Returns false for any direction other than Left or Right.
	/// </summary>
	public bool NeedTurn (MonsterDirection direction)
	{
		if (direction == MonsterDirection.Left) {
			if (this.transform.localScale.x > 0)
				return true;
		} else {
			if (direction == MonsterDirection.Right) {
				if (this.transform.localScale.x < 0)
					return true;
			}
		}
		return false;
	}

	public void Turn ()
	{
		state = CharacterState.Turning;
		animationController.Play(MonsterAnimations.turn);
		OnTurning();
	}

	public void EndTurn ()
	{
		animationController.ForceWalk();
		var scale = transform.localScale;
		scale.x = -transform.localScale.x;
		transform.localScale = scale;
		// Setting Idle first is required, because StartWalking does nothing from Turning.
		state = CharacterState.Idle;
		StartWalking();
	}
	
	public void OnEnable ()
	{
		// Walking resumes 0.2 s after enabling, through the same delay as unfolding.
		state = CharacterState.Idle;
		_delay(new CallableAction(delegate() {
			StartWalking();
		}));
	}

	/// <summary>
	/// Adapts an Action to ICallable; Call ignores its arguments and returns null.
	/// </summary>
	private class CallableAction : ICallable
	{
		private readonly Action action;

		public CallableAction (Action action)
		{
			this.action = action;
		}

		public object Call (object[] args)
		{
			action();
			return null;
		}
	}
}
