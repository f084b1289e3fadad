/*
 * Drives the player prefab's gear with simulated keys. Start builds the player, popup and
 * charge-impact prefabs, sets the Standard controller set and the suit toggle, registers a level
 * whose build callback makes the root, scene area, camera, ground and the test's own objects, then
 * loads it with the player at x. Tests then press, hold and release keys and step the host,
 * checking charges, materials, sounds and positions. ChargeableBox places its box under root, so
 * tests call it only inside their build action.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// Issue 11: the shared player prefab's gear through the host loop: the glove pickup, the punch
/// that charges a box, the suit's charges and a charged box's pull and push, a flower's forced
/// charge, the staff's beam.
public class PlayerAbilityTests : World
{
	const string SceneName = "007TrialRun";

	/// <summary>
	/// Set by the level's build callback; ChargeableBox and the tests' build actions parent their
	/// objects to it, so they must run inside that callback.
	/// </summary>
	GameObject root;

	/// The level: a Scene root whose SceneArea (out of the rays' way, as areas are) turns it on,
	/// the camera popups read, the ground box and what build adds; then the player at (x, 0.7),
	/// settled.
	Player Start(float x, Action build)
	{
		GameBuilders.BuildPlayerPrefab();
		GameBuilders.BuildPopupPrefab();
		GameBuilders.BuildChargeImpactPrefab();
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
		TeslagradInput.UseSuitToggle(true);
		Host.RegisterLevel(SceneName, () =>
		{
			root = new GameObject(SceneName);
			root.AddComponent<Scene>();
			GameObject area = BoxAt(root, "SceneArea", new Vector3(0f, 5f, 0f), new Vector3(40f, 12f, 2f), true);
			// Layer 2 is Unity's Ignore Raycast layer.
			area.layer = 2;
			area.AddComponent<SceneArea>();
			// The camera has no parent, so it is not under the scene root.
			GameObject camera = ChildAt(null, "Main Camera", new Vector3(0f, 2f, -25f));
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			// The ground's top is at y 0, so a 2-high box at y 1 stands on it.
			BoxAt(root, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 1f), false);
			if (build != null) build();
		});
		return LoadWithPlayer(SceneName, x);
	}

	/// A 1x2 box the charges take (kinematic, as fixed in the level), standing on the ground at x:
	/// Attractor, its sound emitter, and the BasicAttractor that shows the charge with
	/// TextureConfig's 1x2 materials.
	Attractor ChargeableBox(string name, float x, float y = 1f)
	{
		GameObject box = BoxAt(root, name, new Vector3(x, y, 0f), new Vector3(1f, 2f, 1f), false);
		box.AddComponent<Rigidbody>().isKinematic = true;
		// The box's materials come from the "1x2" texture set, so tests can compare the renderer's
		// material to that set's entries with Assert.Same.
		BasicAttractorTextureSet textures = TextureConfig.config.database["1x2"];
		box.AddComponent<MeshRenderer>().material = textures.neutral;
		var attractor = box.AddComponent<Attractor>();
		attractor.charge = Charge.Neutral;
		attractor.chargeable = true;
		attractor.fieldShape = FieldShape.Square;
		attractor.strength = 1f;
		attractor.visualAffectiveness = 1f;
		box.AddComponent<AudioSourcePool>();
		box.AddComponent<ChargeSoundEmitter>();
		var basic = box.AddComponent<BasicAttractor>();
		basic.neutralMaterial = textures.neutral;
		basic.positiveMaterial = textures.positive;
		basic.negativeMaterial = textures.negative;
		return attractor;
	}

	static bool Hears(Player player, string clip)
	{
		// Only sources still playing count, so a sound must be checked soon after the action that
		// starts it.
		return player.GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);
	}

	[Fact]
	public void WalkingIntoTheGlovePickupGivesTheGloveSavesItAndFlashesTheGlovePopup()
	{
		GameObject glove = null;
		Player player = Start(0f, () =>
		{
			// The glove is a trigger box at x 3, in the player's path when it walks right.
			glove = BoxAt(root, "Glove", new Vector3(3f, 0.5f, 0f), new Vector3(0.5f, 1f, 2f), true);
			glove.AddComponent<Glove>();
			var pickup = glove.AddComponent<Pickup>();
			pickup.pickup = PickupThings.Glove;
			pickup.objectToDestroy = glove;
		});
		Assert.False(player.haveGlove);

		Hold(KeyCode.D, 60);
		Assert.True(player.haveGlove);
		bool saved = false;
		// The load callback reads the saved glove flag, showing that the pickup was written to the
		// save.
		SavedGame.Load(s => saved = s.glove);
		Assert.True(saved);
		Popup popup = (Popup)UnityEngine.Object.FindObjectOfType(typeof(Popup));
		Assert.NotNull(popup);
		Assert.True(popup.GlovePopup.GetComponent<GUITexture>().color.a > 0.1f);   // fading in
		// Only the glove popup shows; the blink popup stays fully transparent.
		Assert.Equal(0f, popup.BlinkPopup.GetComponent<GUITexture>().color.a);

		Host.Run(90);   // the pickup animation removes the glove
		Assert.False(glove.activeSelf);
	}

	[Fact]
	public void ThePunchKeyChargesTheBoxThePlayerFacesWithThePunchsCharge()
	{
		Attractor front = null, behind = null;
		Player player = Start(0f, () =>
		{
			// One box on each side of the player at x 0; only the box it faces is to take a
			// charge.
			front = ChargeableBox("Front", 0.9f);
			behind = ChargeableBox("Behind", -0.9f);
		});
		// The glove is given directly, skipping the pickup.
		player.haveGlove = true;

		Hold(KeyCode.RightArrow, 10);
		Assert.Equal(Charge.Positive, front.charge);
		Assert.Same(TextureConfig.config.database["1x2"].positive, front.renderer.sharedMaterial);
		Assert.True(Hears(player, "player_punchHitCharge_positive"));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(ChargeImpact)));
		Host.Run(30);

		// LeftArrow picks the negative charge but does not turn the player: the punch still lands
		// on Front, and Behind stays neutral.
		Hold(KeyCode.LeftArrow, 10);
		Assert.Equal(Charge.Negative, front.charge);
		Assert.True(Hears(player, "player_punchHitCharge_negative"));
		Assert.Equal(Charge.Neutral, behind.charge);
	}

	[Fact]
	public void WithTheSuitTheChargeKeysChargeThePlayerAndAChargedBoxPullsOrPushesIt()
	{
		Attractor magnet = null;
		Player player = Start(0f, () =>
		{
			magnet = ChargeableBox("Magnet", 2.5f);
			magnet.charge = Charge.Positive;
			// A 12 by 6 trigger centred on the magnet spans x -3.5 to 8.5, so the player at x 0
			// starts inside the field.
			GameObject field = BoxAt(magnet.gameObject, "Field", new Vector3(2.5f, 1f, 0f), new Vector3(12f, 6f, 2f), true);
			field.AddComponent<Rigidbody>().isKinematic = true;
			field.AddComponent<AttractorProximity>().type = ProximityType.All;
		});
		Attractor charge = player.GetComponent<Attractor>();
		player.haveSuit = true;

		Hold(KeyCode.DownArrow, 2);   // the suit on
		Host.Press(KeyCode.LeftArrow);
		Host.Run(2);
		// Negative player, positive box: opposite charges, so the player is pulled toward the box
		// at x 2.5.
		Assert.Equal(Charge.Negative, charge.charge);
		Host.Run(30);
		float pulled = player.transform.position.x;
		Assert.True(pulled > 0.2f, "pulled to " + pulled);
		Host.Release(KeyCode.LeftArrow);
		Host.Run(2);
		// Releasing the key returns the player to neutral before the push is tried.
		Assert.Equal(Charge.Neutral, charge.charge);
		Host.Run(30);

		Host.Press(KeyCode.RightArrow);
		Host.Run(2);
		// Now both are positive, so the box pushes the player toward smaller x.
		Assert.Equal(Charge.Positive, charge.charge);
		float before = player.transform.position.x;
		Host.Run(30);
		Host.Release(KeyCode.RightArrow);
		Assert.True(player.transform.position.x < before - 0.3f, "pushed from " + before + " to " + player.transform.position.x);
	}

	[Fact]
	public void AFlowerForceChargesThePlayerForItsDuration()
	{
		Player player = Start(0f, () =>
		{
			GameObject flowerObject = BoxAt(root, "Flower", new Vector3(2f, 0.5f, 0f), new Vector3(0.6f, 1f, 2f), true);
			flowerObject.AddComponent<AudioSourcePool>();
			flowerObject.AddComponent<exSprite>();
			var animations = flowerObject.AddComponent<exSpriteAnimation>();
			animations.animations.Add(SpriteClip("idle", 1f, WrapMode.Loop));
			animations.animations.Add(SpriteClip("deliver", 0.5f, WrapMode.Once, "EndDeliver", 0.5f));
			var flower = flowerObject.AddComponent<Flower>();
			flower.deliverCharge = Charge.Negative;
			// The player leaves the flower about 0.75 s into the walk, so its charge should last
			// to about 2.75 s: still negative at 2 s, neutral at 3 s.
			flower.playerChargeDuration = 2f;
			GameObject overlay = ChildAt(flowerObject, "DeliverOverlay", flowerObject.transform.position);
			flower.deliverOverlaySprite = overlay.AddComponent<exSprite>();
			flower.deliverOverlay = overlay.AddComponent<exSpriteAnimation>();
			flower.deliverOverlay.animations.Add(SpriteClip("deliver_overlay", 0.5f, WrapMode.Once));
			GameObject idle = ChildAt(flowerObject, "IdleOverlay", flowerObject.transform.position);
			idle.AddComponent<exSprite>();
			flower.idleOverlay = idle.AddComponent<exSpriteAnimation>();
			flower.idleOverlay.animations.Add(SpriteClip("idle_overlay", 1f, WrapMode.Loop));
		});
		Attractor charge = player.GetComponent<Attractor>();

		Hold(KeyCode.D, 60);   // through the flower and past it (out at about 0.75 s)
		Assert.True(player.transform.position.x > 3f);
		Assert.Equal(Charge.Negative, charge.charge);
		Host.Run(60);
		Assert.Equal(Charge.Negative, charge.charge);
		Host.Run(60);   // two seconds after the last delivery
		Assert.Equal(Charge.Neutral, charge.charge);
	}

	[Fact]
	public void TheStaffKeyCastsTheBeamToTheFirstThingItHits()
	{
		Attractor near = null, far = null;
		Player player = Start(0f, () =>
		{
			// The near box is 2 high at y 4, so its underside is at y 3; the far box sits above
			// it, behind it on the upward beam.
			near = ChargeableBox("Near", 0f, 4f);   // the staff casts up
			far = ChargeableBox("Far", 0f, 7f);
		});
		player.haveStaff = true;

		Host.Press(KeyCode.RightArrow);
		Host.Run(10);
		// After 10 steps of holding there is no beam yet; 30 more steps bring it.
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(StaffBeam)));   // a held key starts it
		Host.Run(30);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(StaffBeam)));
		var hand = (StaffChargeHand)UnityEngine.Object.FindObjectOfType(typeof(StaffChargeHand));
		// The hand is checked on every step, so it must stay at the near box's underside
		// throughout the pulse.
		for (int i = 0; i < 15; i++)   // through a pulse of the hand
		{
			Host.Step();
			Assert.Equal(3f, hand.transform.position.y, 2);   // on the near box's underside
		}
		// Only the first box hit takes the charge; the far one stays neutral.
		Assert.Equal(Charge.Positive, near.charge);
		Assert.Equal(Charge.Neutral, far.charge);

		Host.Release(KeyCode.RightArrow);
		Host.Run(2);
		// Releasing the key removes the beam within two steps.
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(StaffBeam)));
	}
}
