/*
 * Builds small magnet scenes inside Host.Build, steps the host loop a set number of frames, and
 * then checks body positions and velocities, renderer tints, playing audio clips and child counts.
 * Frame counts map to time at 60 frames a second, so Run(20) is 0.33 s and Run(6) is 0.1 s. Box
 * and SoundingBox make the charged boxes most scenes need. Child, Plain, Tint, Playing and
 * PathLength give short ways to add parts or read results. Each test keeps its own scene objects
 * in locals that the build lambda fills, so the asserts can reach them after Build returns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// Issue 20: the magnet pieces a level places (fields, proximities, charge givers and takers,
/// glows and sparks, fliers), built as a scene holds them and run through the host loop.
public class MagnetTests : World
{
	/// A free 1x1 charged box: collider, weightless body (kept in the plane, no turning), Attractor.
	static Attractor Box(string name, Vector3 position, Charge charge)
	{
		// The box has no gravity and can move only in x and y. Later asserts on the axis the force
		// does not push along therefore test only the force itself.
		var g = new GameObject(name);
		g.transform.position = position;
		g.AddComponent<BoxCollider>();
		var body = g.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		var attractor = g.AddComponent<Attractor>();
		attractor.charge = charge;
		attractor.chargeable = true;
		// Every box starts with a square field of unit strength. A scene that needs something else
		// overrides these after Box returns, as the iron box does with a circular shape.
		attractor.fieldShape = FieldShape.Square;
		attractor.strength = 1f;
		attractor.visualAffectiveness = 1f;
		return attractor;
	}

	static GameObject Child(Component parent, string name)
	{
		// The child is placed with a zero offset, so it sits exactly at the parent's position.
		return Child(parent.gameObject, name, Vector3.zero);
	}

	static Material Plain(string name)
	{
		// The material's name is what later asserts compare, for example the follower's shared
		// material must be named "negative".
		return new Material(Shader.Find("Diffuse")) { name = name };
	}

	static Color Tint(Component c)
	{
		// Reads the "_TintColor" property, which the glow and zap renderers' particle shader
		// carries.
		return c.renderer.material.GetColor("_TintColor");
	}

	[Fact]
	public void AFieldPushesASameChargedBoxAlongItsUpAndPullsAnOppositeOneWhileTheirGlowAndZapLightUp()
	{
		Attractor same = null, opposite = null;
		Glow glow = null;
		Zap zap = null;
		Host.Build(() => {
			var field = new GameObject("Field");
			field.transform.rotation = Quaternion.Euler(0f, 0f, 90f);   // its up is world -x
			// Once rotated 90 degrees, the 6x12 box spans x -6..6 and y -3..3 in the world. Both
			// charged boxes start inside it, at y 1.5 and y -1.5.
			field.AddComponent<BoxCollider>().size = new Vector3(6f, 12f, 2f);
			field.AddComponent<Field>().charge = Charge.Negative;
			same = Box("Same", new Vector3(0f, 1.5f, 0f), Charge.Negative);
			// The glow's tint follows this buffer's strength: alpha is 1 while the box is pushed
			// and falls to 0.5 once it is idle.
			same.gameObject.AddComponent<MagneticBuffer>();
			var glowObject = Child(same, "Glow");
			glowObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
			glow = glowObject.AddComponent<Glow>();
			var zapObject = Child(same, "Zap");
			zapObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
			zapObject.AddComponent<exSprite>();
			var clips = zapObject.AddComponent<exSpriteAnimation>();
			// Clips start only when Zap asks for them by name. All four names are registered so
			// that any state it enters can find its clip.
			clips.playAutomatically = false;
			foreach (string clip in new[] { "active_positive", "active_negative", "forced_positive", "forced_negative" })
				clips.animations.Add(SpriteClip(clip, 0.5f, WrapMode.Once));
			zap = zapObject.AddComponent<Zap>();
			opposite = Box("Opposite", new Vector3(0f, -1.5f, 0f), Charge.Positive);
		});
		Color negative = ColorConfig.config.negativeColor;

		Host.Run(20);
		Assert.True(same.transform.position.x < -0.5f, "pushed to " + same.transform.position);
		Assert.True(opposite.transform.position.x > 0.5f, "pulled to " + opposite.transform.position);
		// An unchanged y, to three places, shows the field acts only along its up axis, which is
		// world x.
		Assert.Equal(1.5f, same.transform.position.y, 3);
		Assert.Equal(-1.5f, opposite.transform.position.y, 3);
		Color tint = Tint(glow);   // the charge's colour at the buffer's full strength
		Assert.Equal(negative.b, tint.b, 3);
		Assert.Equal(1f, tint.a, 2);
		Assert.Equal(0.6f, Tint(zap).a, 2);

		// Calling ForcedNegative directly switches the zap to its forced clip, and its alpha goes
		// from the 0.6 it had while active to 0.8.
		zap.ForcedNegative();
		Host.Run(2);
		Assert.True(zap.GetComponent<exSpriteAnimation>().IsPlaying("forced_negative"));
		Assert.Equal(0.8f, Tint(zap).a, 2);

		Host.Run(100);             // pushed out: the buffer falls back to idle
		// A box that is 1 wide and has its centre past -7 has its edge past -6.5, so it is wholly
		// outside the field's x range of -6..6.
		Assert.True(same.transform.position.x < -7f);
		Assert.Equal(0.5f, Tint(glow).a, 2);
	}

	[Fact]
	public void AFieldProjectionPushesInsideItsShearedShapeWhichVirtualTimeSweeps()
	{
		FieldProjection projection = null;
		Attractor box = null;
		Host.Build(() => {
			var g = new GameObject("Projection");
			g.transform.localScale = new Vector3(4f, 4f, 1f);   // its quad: x -2..2, y -4..0 unsheared
			var trigger = g.AddComponent<BoxCollider>();
			// With scale 4, the trigger's local centre of -0.5 lies at world y -2, which is where
			// the box is placed.
			trigger.center = new Vector3(0f, -0.5f, 0f);
			trigger.isTrigger = true;
			g.AddComponent<MeshFilter>();
			projection = g.AddComponent<FieldProjection>();
			box = Box("Box", new Vector3(0f, -2f, 0f), Charge.Negative);
		});

		Host.Run(20);              // time 0: the shear of -2 moves the quad's middle to x 2..6
		// While the quad is sheared away, the box at x 0 is outside the shape, so it stays at y
		// -2.
		Assert.Equal(-2f, box.transform.position.y, 3);
		// The vertices are in the mesh's own coordinates; only vertices 0 and 1 are checked.
		Vector3[] vertices = projection.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(new Vector3(1.5f, -1f, 10f), vertices[0]);
		Assert.Equal(new Vector3(-0.5f, 0f, 10f), vertices[1]);

		projection.virtualTime = 2f;   // no shear: the box is inside and pushed up
		Host.Run(10);
		Assert.True(box.transform.position.y > -1.5f, "pushed to " + box.transform.position);
		// Vertex 0's x drops by 2, from 1.5 to -0.5, once the shear is gone.
		Assert.Equal(-0.5f, projection.GetComponent<MeshFilter>().mesh.vertices[0].x, 3);
	}

	[Fact]
	public void AProximityRegistersAnAttractorThatEntersPullsItAndItsOwnerTogetherAndForgetsItOnceOut()
	{
		Attractor magnet = null, iron = null;
		AttractorProximity proximity = null;
		Host.Build(() => {
			magnet = Box("Magnet", Vector3.zero, Charge.Positive);
			var field = Child(magnet, "Proximity");
			// This 6x6 trigger around the magnet reaches from -3 to 3, so the iron at x 2.5 starts
			// inside it.
			field.AddComponent<BoxCollider>().size = new Vector3(6f, 6f, 2f);
			field.collider.isTrigger = true;
			field.AddComponent<Rigidbody>().isKinematic = true;
			proximity = field.AddComponent<AttractorProximity>();
			proximity.type = ProximityType.All;
			iron = Box("Iron", new Vector3(2.5f, 0f, 0f), Charge.Negative);
			iron.fieldShape = FieldShape.Circular;
		});

		Host.Run(20);
		Assert.Contains(iron, proximity.local);
		Assert.Same(iron, proximity.neighbours.Single().attractor);
		float pulled = 2.5f - iron.transform.position.x;   // equal and opposite
		Assert.True(pulled > 0.15f, "iron at " + iron.transform.position);
		// The magnet moved by the same amount in +x, so the two bodies closed the gap equally.
		Assert.Equal(pulled, magnet.transform.position.x, 2);

		proximity.gameObject.SetActive(false);   // away for a while: its polling stops and starts again
		Host.Run(2);
		proximity.gameObject.SetActive(true);
		// Moving the iron far outside the 3-unit reach and clearing its velocity means any later
		// change in its velocity could only come from a force still acting.
		iron.transform.position = new Vector3(20f, 0f, 0f);
		iron.rigidbody.velocity = Vector3.zero;
		Host.Run(10);
		Assert.Empty(proximity.local);
		Assert.True(proximity.neighbours.Empty());
		// With no neighbours left, the proximity stops its neighbour polling.
		Assert.False(proximity.runningNeighbourCheck);
		Vector3 drift = iron.rigidbody.velocity;
		Host.Run(10);              // no pull any more
		Assert.Equal(drift, iron.rigidbody.velocity);
	}

	/// A 1x1 box whose BasicAttractor shows its charge with plain materials and whose
	/// ChargeSoundEmitter plays the box's small charge sounds.
	static Attractor SoundingBox(string name, Vector3 position)
	{
		Attractor box = Box(name, position, Charge.Neutral);
		// The body is kinematic so that charging and sparks do not move it.
		box.rigidbody.isKinematic = true;
		box.gameObject.AddComponent<MeshRenderer>().material = Plain("neutral");
		box.gameObject.AddComponent<AudioSourcePool>();
		box.gameObject.AddComponent<ChargeSoundEmitter>();
		var basic = box.gameObject.AddComponent<BasicAttractor>();
		// The neutral material is the renderer's own shared one, so going back to neutral restores
		// exactly the material the box started with.
		basic.neutralMaterial = box.renderer.sharedMaterial;
		basic.positiveMaterial = Plain("positive");
		basic.negativeMaterial = Plain("negative");
		return box;
	}

	static AudioSource Playing(Component c, string clip)
	{
		// Returns the first audio source on the object that is playing a clip with this name, or
		// null if none is. Tests can then assert that a sound is present or absent.
		return c.GetComponents<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip != null && s.clip.name == clip);
	}

	[Fact]
	public void AChargedBoxSoundsItsReceiveAndItsMaintainLoopAndOnLosingTheChargeTheLooseSoundAsTheLoopFades()
	{
		Attractor box = null;
		Host.Build(() => box = SoundingBox("Box", Vector3.zero));
		// One frame passes so the components are running before any charge is set.
		Host.Step();

		box.SetCharge(Charge.Positive);
		Host.Run(3);
		Assert.NotNull(Playing(box, "box_receiveSmallCharge_positive"));
		AudioSource loop = Playing(box, "box_maintainSmallCharge_positive");
		Assert.NotNull(loop);
		Assert.True(loop.loop);
		Host.Run(30);              // still held: the idle buffer's 0.5 gives pitch 1, volume 0.825 of the group's
		Assert.True(loop.isPlaying);
		Assert.Equal(1f, loop.pitch, 3);

		// This volume is the baseline for showing that the loop fades after the charge is lost.
		float held = loop.volume;

		box.SetCharge(Charge.Neutral);
		Host.Run(12);
		Assert.NotNull(Playing(box, "box_looseSmallCharge_positive"));
		Assert.True(loop.isPlaying);   // fading
		Assert.True(loop.volume < held);
		// About 2.3 s later the loop has stopped completely.
		Host.Run(140);
		Assert.Null(Playing(box, "box_maintainSmallCharge_positive"));
	}

	[Fact]
	public void ChargingABoxWithFollowersChargesThemAndSendsSparksThereAndBackThatVanishAfterTheirTime()
	{
		// Wave prefabs for both charges are built before the scene, since charging the leader
		// sends sparks.
		GameBuilders.BuildRadioWavePrefab(Charge.Positive);
		GameBuilders.BuildRadioWavePrefab(Charge.Negative);
		Attractor leader = null, follower = null;
		Host.Build(() => {
			leader = SoundingBox("Leader", Vector3.zero);
			follower = SoundingBox("Follower", new Vector3(4f, 0f, 0f));
			leader.GetComponent<BasicAttractor>().followers.Add(follower);
		});
		Host.Step();

		leader.SetCharge(Charge.Negative);
		// The follower takes the charge during SetCharge itself, before any frame runs.
		Assert.Equal(Charge.Negative, follower.charge);
		Assert.Equal("negative", follower.renderer.sharedMaterial.name);
		// The sparks are parented under "WaveParent" on the leader. Its first pair exists as soon
		// as the charge is set.
		Transform sparks = leader.transform.Find("WaveParent");
		Assert.NotNull(sparks.GetComponent<ChargeWave>());
		Assert.Equal(2, sparks.childCount);
		Host.Run(20);              // 0.33 s: all three pairs out, each moving toward its end
		Assert.Equal(6, sparks.childCount);
		// Sorting by x puts the spark nearest the leader (at x 0) first and the one nearest the
		// follower (at x 4) last.
		float[] xs = sparks.Cast<Transform>().Select(t => t.position.x).OrderBy(x => x).ToArray();
		Assert.InRange(xs[0], 0.1f, 1.1f);   // the first leaving the leader
		Assert.InRange(xs[5], 2.9f, 3.9f);   // the first leaving the follower
		Host.Run(110);             // 2.2 s: each pair gone 1.8 s after it left
		Assert.Equal(0, sparks.childCount);
	}

	[Fact]
	public void AFlickingAttractorTurnsItsStrengthAndGlowOnAndOffByItsSequence()
	{
		Attractor attractor = null;
		MagneticBuffer buffer = null;
		Host.Build(() => {
			attractor = Box("Flicker", Vector3.zero, Charge.Positive);
			attractor.strength = 2f;
			buffer = attractor.gameObject.AddComponent<MagneticBuffer>();
			var flicker = attractor.gameObject.AddComponent<FlickingAttractor>();
			flicker.usesAudioSources = false;
			// The 0.5 s and 0.25 s steps give: off until 0.5 s, on until 0.75 s, off until 1.25 s,
			// then on again. The checks fall at 39, 60 and 84 frames (0.65 s, 1 s and 1.4 s), one
			// inside each phase.
			flicker.sequence = new List<float> { 0.5f, 0.25f };
		});

		Host.Run(39);              // 0.65 s: on since 0.5 s
		Assert.Equal(2f, attractor.strength, 3);
		// While on, the buffer reads 0.5, its idle strength; while off it reads 0.
		Assert.Equal(0.5f, buffer.Strength(), 3);
		Host.Run(21);              // 1 s: off since 0.75 s
		Assert.Equal(0f, attractor.strength, 3);
		Assert.Equal(0f, buffer.Strength(), 3);
		Host.Run(24);              // 1.4 s: on again since 1.25 s
		Assert.Equal(2f, attractor.strength, 3);
	}

	[Fact]
	public void CleaningAnAttractorsListenersDropsADestroyedOneSoItIsToldNoMore()
	{
		Attractor box = null;
		ChargedTexture face = null;
		Host.Build(() => {
			box = Box("Box", Vector3.zero, Charge.Neutral);
			var faceObject = Child(box, "Face");
			faceObject.AddComponent<MeshRenderer>().material = Plain("neutral");
			face = faceObject.AddComponent<ChargedTexture>();
			face.neutralMaterial = faceObject.renderer.sharedMaterial;
			face.positiveMaterial = Plain("positive");
		});
		Host.Step();

		Object.Destroy(face.gameObject);
		// Destroy takes effect at the end of a frame, so a step is needed before the listener can
		// be seen as gone.
		Host.Step();
		// CleanListeners returns true here, and the face then stays neutral because it is no
		// longer told about the charge.
		Assert.True(box.CleanListeners());
		box.SetCharge(Charge.Positive);
		Assert.Same(face.neutralMaterial, face.renderer.sharedMaterial);
	}

	static Player SpawnPlayer(float x, System.Action build)
	{
		// The inner call resolves to the one-argument SpawnPlayer. The ground spans x -30..30 with
		// its top at y 0, and 20 frames let the player settle before the caller checks anything.
		PlayerPrefab();
		Player player = null;
		Host.Build(() => {
			BoxAt(null, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 2f), false);
			build();
			player = SpawnPlayer(x);
		});
		Host.Run(20);
		return player;
	}

	[Fact]
	public void AFlierLoitersAtHomeButChasesANegativelyChargedPlayerInAFlyZone()
	{
		Flier flier = null;
		Player player = SpawnPlayer(10f, () => {
			flier = new GameObject("Flier").AddComponent<Flier>();
			flier.transform.position = new Vector3(0f, 6f, 0f);
			var root = new GameObject("Scene");
			// The zone, 6x4 at (10, 2), covers x 7..13 and y 0..4, so a player spawned at x 10 is
			// inside it.
			var zone = ChildAt(root, "FlyZone", new Vector3(10f, 2f, 0f));
			zone.AddComponent<BoxCollider>().size = new Vector3(6f, 4f, 2f);
			zone.collider.isTrigger = true;
			zone.AddComponent<FlyArea>();
		});
		Assert.True(player.inFlyZone);

		Host.Run(120);             // neutral: it stays about its home at 40% of its speed
		Assert.True((flier.transform.position - new Vector3(0f, 6f, 0f)).magnitude < 3f, "flier at " + flier.transform.position);
		Assert.Equal(2f, PathLength(flier, 30), 1);   // 0.5 s at 4

		player.SetForceCharge(Charge.Negative, 10f);
		float nearest = float.MaxValue;
		// Tracks the closest approach over 120 frames (2 s), because the flier may pass through
		// the player rather than stop on it.
		for (int i = 0; i < 120; i++)
		{
			Host.Step();
			nearest = Mathf.Min(nearest, (flier.transform.position - player.transform.position).magnitude);
		}
		Assert.True(nearest < 1f, "nearest " + nearest);
		Assert.True(PathLength(flier, 30) > 3.5f);   // up to full speed 10 near the player
	}

	static float PathLength(Component c, int frames)
	{
		// Adds up each frame's displacement, so the result is the distance travelled rather than
		// the net offset. Every call steps the host by the given number of frames.
		float length = 0f;
		for (int i = 0; i < frames; i++)
		{
			Vector3 before = c.transform.position;
			Host.Step();
			length += (c.transform.position - before).magnitude;
		}
		return length;
	}

	[Fact]
	public void AMagnetFlyDriftsUnderASmallRandomForceThatChangesEveryHalfToOneAndAHalfSeconds()
	{
		Rigidbody fly = null;
		Host.Build(() => {
			var g = new GameObject("MagnetFly");
			fly = g.AddComponent<Rigidbody>();
			fly.useGravity = false;
			g.AddComponent<MagnetFly>();
		});
		Host.Step();
		var pushes = new List<Vector3>();
		Vector3 before = fly.velocity;
		for (int i = 0; i < 40; i++)
		{
			Host.Run(6);           // 0.1 s
			// The change in velocity over 0.1 s, divided by 0.1, gives the force per unit mass. It
			// must stay within ±0.41 in x and ±0.11 in y.
			Vector3 push = (fly.velocity - before) / 0.1f;
			before = fly.velocity;
			Assert.InRange(push.x, -0.41f, 0.41f);
			Assert.InRange(push.y, -0.11f, 0.11f);
			pushes.Add(push);
		}
		Assert.True(fly.transform.position.magnitude > 0.01f);
		// Across 4 s, at least three distinct x pushes, rounded to hundredths, show the force
		// changed at least twice.
		Assert.True(pushes.Select(p => Mathf.Round(p.x * 100f)).Distinct().Count() >= 3, "changed too seldom");
	}

	[Fact]
	public void AMagnetBallChargesTheAttractorItHitsAndVanishesAndANullifierTakesTheChargeAsAChargedTextureShows()
	{
		Attractor box = null;
		ChargedTexture face = null;
		GameObject ball = null, nullifier = null;
		Host.Build(() => {
			box = Box("Box", new Vector3(4f, 0f, 0f), Charge.Neutral);
			box.rigidbody.isKinematic = true;
			var faceObject = Child(box, "Face");
			faceObject.AddComponent<MeshRenderer>().material = Plain("neutral");
			face = faceObject.AddComponent<ChargedTexture>();
			face.neutralMaterial = faceObject.renderer.sharedMaterial;
			face.positiveMaterial = Plain("positive");
			face.negativeMaterial = Plain("negative");

			ball = new GameObject("MagnetBall");
			ball.AddComponent<SphereCollider>().isTrigger = true;
			ball.AddComponent<Rigidbody>().useGravity = false;
			var magnetBall = ball.AddComponent<MagnetBall>();
			// At 5 a second, the ball reaches about x 2.5 after 30 frames. By 60 frames it would
			// pass x 5, so it must already have met the box's face at x 3.5.
			magnetBall.startSpeed = new Vector3(5f, 0f, 0f);
			magnetBall.deliverCharge = Charge.Negative;

			nullifier = new GameObject("Nullifier");
			nullifier.transform.position = new Vector3(-10f, 0f, 0f);
			nullifier.AddComponent<BoxCollider>().isTrigger = true;
			nullifier.AddComponent<Nullifier>();
		});

		Host.Run(30);
		Assert.True(ball.transform.position.x > 1f);   // flying
		Host.Run(30);              // it hit the box
		// Unity's bool conversion is false for a destroyed object, so this checks that the ball
		// vanished.
		Assert.False(ball);
		Assert.Equal(Charge.Negative, box.charge);
		Assert.Same(face.negativeMaterial, face.renderer.sharedMaterial);

		// Moving the nullifier onto the box lets their triggers overlap on the next physics steps.
		nullifier.transform.position = box.transform.position;
		Host.Run(2);
		Assert.Equal(Charge.Neutral, box.charge);
		Assert.Same(face.neutralMaterial, face.renderer.sharedMaterial);
	}
}
