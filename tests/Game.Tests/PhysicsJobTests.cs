/*
 * Checks the game's physics components by building small scenes inside Host.Build, advancing fixed
 * steps with Host.Run or Host.Step, and checking positions, velocities and contact state between
 * runs. Body makes a box-collider rigidbody with gravity on or off, and Trigger adds an
 * AddForceOnNameEnter whose box collider it turns into a trigger. Each assertion depends on the
 * steps already run in its test, so the order and length of runs matters. ContactCounter counts
 * the ground contacts gained and lost that are reported to it through IContactAware.
 */
using UnityEngine;
using Xunit;

/// Issue 3 (physics): the game's movers and limiters run on the stand-in's physics step.
public class PhysicsJobTests : World
{
	static GameObject Body(string name, Vector3 position, bool gravity)
	{
		var g = new GameObject(name);
		g.transform.position = position;
		g.AddComponent<BoxCollider>();
		g.AddComponent<Rigidbody>().useGravity = gravity;
		return g;
	}

	static AddForceOnNameEnter Trigger(string name, Vector3 position)
	{
		var g = new GameObject(name);
		g.transform.position = position;
		var script = g.AddComponent<AddForceOnNameEnter>();
		// No BoxCollider is added here, so the test expects adding AddForceOnNameEnter to have
		// provided one; making it a trigger lets falling bodies pass through and report entering.
		g.GetComponent<BoxCollider>().isTrigger = true;
		return script;
	}

	[Fact]
	public void AddForceOnNameEnterPushesItsTargetAfterTheNamedObjectFallsInUntilTheStopperIsReached()
	{
		GameObject cart = null, ball = null, rock = null;
		Host.Build(() =>
		{
			cart = Body("Cart", Vector3.zero, false);
			// The rock shares the trigger's column but starts lower than the ball, so it passes
			// through first; its name is not "Ball", so the mover must ignore it.
			rock = Body("Rock", new Vector3(-10f, 1.5f, 0f), true);
			ball = Body("Ball", new Vector3(-10f, 8f, 0f), true);
			var mover = Trigger("MoverTrigger", new Vector3(-10f, 0f, 0f));
			mover.nameToTriggerBy = "Ball";
			mover.gameObjectToMove = cart;
			mover.forceToAdd = 4f;
			mover.direction = AddForceOnNameEnter.forceDir.XPluss;
			// The stopper sits at x 3 on the cart's path; when "Cart" enters, it acts on the mover
			// it points to.
			var stopper = Trigger("StopperTrigger", new Vector3(3f, 0f, 0f));
			stopper.isThisTheStopperScript = true;
			stopper.nameToStopBy = "Cart";
			stopper.ifStopperPutMoverScriptHere = mover;
		});
		Rigidbody body = cart.rigidbody;

		Host.Run(50);   // the rock falls through the trigger: wrong name, nothing moves
		Assert.True(rock.transform.position.y < -1f);
		// The cart has gravity off, so its velocity stays exactly zero unless the mover pushes it.
		Assert.Equal(Vector3.zero, body.velocity);

		Host.Run(60);   // the ball falls in: the cart is pushed along +x, faster and faster
		Assert.True(ball.transform.position.y < 0f);
		// Two samples five steps apart: a rising x velocity shows a force applied on every step,
		// not a single kick.
		float speed = body.velocity.x;
		Host.Run(5);
		Assert.True(body.velocity.x > speed && speed > 0f, "pushed: " + speed + " -> " + body.velocity.x);
		// Gravity is off on the cart, so the push adds no vertical motion.
		Assert.Equal(0f, body.velocity.y);

		Host.Run(120);  // it reached the stopper: the force stops, the cart coasts at a steady speed
		Assert.True(cart.transform.position.x > 2.5f);
		speed = body.velocity.x;
		Host.Run(30);
		// After the stopper, the x velocity must hold to four decimals over 30 steps, showing that
		// no force is added any more.
		Assert.Equal(speed, body.velocity.x, 4);
	}

	[Fact]
	public void SpeedLimitedBodyFallingUnderGravityStaysNearItsMaxSpeed()
	{
		GameObject free = null, limited = null;
		Host.Build(() =>
		{
			free = Body("Free", new Vector3(-5f, 0f, 0f), true);
			limited = Body("Limited", new Vector3(5f, 0f, 0f), true);
			limited.AddComponent<SpeedLimited>().maxSpeed = 10f;
		});

		Host.Run(60);   // below the limit it falls as freely as the other body
		// Sixty steps is one second, about 9.81 m/s of fall, still under maxSpeed 10, so the
		// limited body must match the free one.
		Assert.Equal(free.rigidbody.velocity.y, limited.rigidbody.velocity.y, 3);

		Host.Run(240);  // four seconds of gravity: ~39 m/s free, held just over 10 m/s (soft limit)
		Assert.True(free.rigidbody.velocity.magnitude > 35f);
		float speed = limited.rigidbody.velocity.magnitude;
		// The range allows some overshoot above maxSpeed.
		Assert.InRange(speed, 10f, 12f);
	}

	/// What the player is to its ContactAwareBody: told of the contacts it gains and loses.
	class ContactCounter : IContactAware
	{
		public int ground, lost;
		public void OnCeilingContact() { }
		public void OnFrontContact() { }
		public void OnGroundContact() { ground++; }
		public void OnGroundContactLost() { lost++; }
	}

	/// <summary>
	/// Each call makes a new material from the "Diffuse" shader, so Assert.Same can tell the
	/// neutral, positive and negative materials apart.
	/// </summary>
	static Material Plain(Color color) { return new Material(Shader.Find("Diffuse")) { color = color }; }

	[Fact]
	public void ChargedBasicAttractorBoxFallsOntoAStaticBoxAndItsContactAwareBodySeesTheGround()
	{
		GameObject box = null;
		Attractor attractor = null;
		BasicAttractor basic = null;
		ContactAwareBody contacts = null;
		var listener = new ContactCounter();
		Host.Build(() =>
		{
			var ground = new GameObject("Ground");
			ground.transform.localScale = new Vector3(6f, 1f, 1f);
			ground.AddComponent<BoxCollider>();

			box = new GameObject("Box");
			box.transform.position = new Vector3(0.5f, 3f, 0f);
			// Half the box's height is 0.75, and the ground's top is at 0.5, so it rests at y
			// 1.25.
			box.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			box.AddComponent<BoxCollider>();
			var body = box.AddComponent<Rigidbody>();
			body.mass = 2f;
			// Frozen rotation and z keep the fall straight down onto the ground.
			body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
			box.AddComponent<MeshRenderer>().material = Plain(Color.gray);
			attractor = box.AddComponent<Attractor>();
			attractor.charge = Charge.Neutral;
			attractor.chargeable = true;
			attractor.fieldShape = FieldShape.Square;
			attractor.strength = 1f;
			box.AddComponent<AudioSourcePool>();
			box.AddComponent<ChargeSoundEmitter>();
			basic = box.AddComponent<BasicAttractor>();
			// The neutral material is the box's own, so a change of charge visibly swaps it.
			basic.neutralMaterial = box.renderer.sharedMaterial;
			basic.positiveMaterial = Plain(Color.red);
			basic.negativeMaterial = Plain(Color.blue);
			contacts = box.AddComponent<ContactAwareBody>();
			contacts.SetListener(listener);
		});

		Host.Step();
		attractor.SetCharge(Charge.Positive);   // charged in the air: it shows the positive material
		Assert.Same(basic.positiveMaterial, box.renderer.sharedMaterial);
		Assert.False(contacts.IsGrounded());

		Host.Run(90);   // fallen onto the ground's top (y 0.5) and resting there
		Assert.Equal(1.25f, box.transform.position.y, 2);
		Assert.Equal(0f, box.rigidbody.velocity.y, 2);
		Assert.True(contacts.IsGrounded());
		Assert.True(contacts.GetSurroundingsData(false).ground.contact);
		// Landing and resting count as one ground contact, with none lost.
		Assert.Equal(1, listener.ground);
		Assert.Equal(0, listener.lost);
		// The charge set in the air is kept through the landing.
		Assert.Equal(Charge.Positive, attractor.charge);
	}

	[Fact]
	public void ABodyStandingWhenItsSceneIsEnteredHasNoGroundUntilItsNextContactCheck()
	{
		GameObject root = null;
		ContactAwareBody contacts = null;
		Host.Build(() =>
		{
			root = LevelRoot("Hall", 10f);
			var box = Body("Box", new Vector3(0f, 0.6f, 0f), true);
			box.transform.parent = root.transform;
			box.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
			contacts = box.AddComponent<ContactAwareBody>();
			contacts.SetListener(new ContactCounter());
		});
		Host.Run(30);
		Assert.True(contacts.GetSurroundingsData(false).ground.contact);

		// TurnOn drops the ground at once even though the box is still resting; 15 steps later the
		// contact check finds it again.
		root.GetComponent<Scene>().TurnOn();   // the old scene's ground is dropped
		Assert.False(contacts.IsGrounded());
		Assert.False(contacts.GetSurroundingsData(false).ground.contact);
		Host.Run(15);
		Assert.True(contacts.GetSurroundingsData(false).ground.contact);
	}

	[Fact]
	public void BasicTriggerAreaRegistersABodyOfItsTypeThatEntersAndDropsItWhenItLeaves()
	{
		BasicTriggerArea area = null;
		Attractor falling = null;
		GameObject stone = null;
		Host.Build(() =>
		{
			var g = new GameObject("Area");
			area = g.AddComponent<BasicTriggerArea>();
			var box = g.GetComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(4f, 2f, 1f);
			// Only bodies carrying an Attractor count; the stone has none.
			area.triggingTypes = new[] { typeof(Attractor) };

			var body = Body("Magnet", new Vector3(-1f, 4f, 0f), true);
			falling = body.AddComponent<Attractor>();
			stone = Body("Stone", new Vector3(1f, 4f, 0f), true);
		});

		Host.Run(50);   // both inside: only the body of the area's type is registered
		// The 4 by 2 area centred at the origin spans x -2 to 2 and y -1 to 1, so both bodies, at
		// x -1 and 1, are inside after 50 steps.
		Assert.InRange(falling.transform.position.y, -1.5f, 1.5f);
		Assert.InRange(stone.transform.position.y, -1.5f, 1.5f);
		Assert.True(area.Contains(falling));
		// The single suspect is the magnet; the stone was not registered.
		Assert.Single(area.suspects);

		Host.Run(40);   // fallen out below: dropped on the next 0.1 s check
		Assert.True(falling.transform.position.y < -2f);
		Assert.False(area.Contains(falling));
		Assert.True(area.IsEmpty());
	}
}
