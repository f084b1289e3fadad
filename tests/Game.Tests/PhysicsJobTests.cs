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
			rock = Body("Rock", new Vector3(-10f, 1.5f, 0f), true);
			ball = Body("Ball", new Vector3(-10f, 8f, 0f), true);
			var mover = Trigger("MoverTrigger", new Vector3(-10f, 0f, 0f));
			mover.nameToTriggerBy = "Ball";
			mover.gameObjectToMove = cart;
			mover.forceToAdd = 4f;
			mover.direction = AddForceOnNameEnter.forceDir.XPluss;
			var stopper = Trigger("StopperTrigger", new Vector3(3f, 0f, 0f));
			stopper.isThisTheStopperScript = true;
			stopper.nameToStopBy = "Cart";
			stopper.ifStopperPutMoverScriptHere = mover;
		});
		Rigidbody body = cart.rigidbody;

		Host.Run(50);   // the rock falls through the trigger: wrong name, nothing moves
		Assert.True(rock.transform.position.y < -1f);
		Assert.Equal(Vector3.zero, body.velocity);

		Host.Run(60);   // the ball falls in: the cart is pushed along +x, faster and faster
		Assert.True(ball.transform.position.y < 0f);
		float speed = body.velocity.x;
		Host.Run(5);
		Assert.True(body.velocity.x > speed && speed > 0f, "pushed: " + speed + " -> " + body.velocity.x);
		Assert.Equal(0f, body.velocity.y);

		Host.Run(120);  // it reached the stopper: the force stops, the cart coasts at a steady speed
		Assert.True(cart.transform.position.x > 2.5f);
		speed = body.velocity.x;
		Host.Run(30);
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
		Assert.Equal(free.rigidbody.velocity.y, limited.rigidbody.velocity.y, 3);

		Host.Run(240);  // four seconds of gravity: ~39 m/s free, held just over 10 m/s (soft limit)
		Assert.True(free.rigidbody.velocity.magnitude > 35f);
		float speed = limited.rigidbody.velocity.magnitude;
		Assert.InRange(speed, 10f, 12f);
	}
}
