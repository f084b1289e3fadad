using UnityEngine;

/// <summary>
/// The prefabs the game's assets would hold, built in code and registered by name, so that
/// Resources.Load gives them to the configs that name them. Shared by the example and the tests.
/// </summary>
public static class GameBuilders
{
	// ---- Player: GameConfig's "player" (the player prefab) and "popup" (its pickup popups) ----

	/// <summary>
	/// The player: Player, BoxCollider, Rigidbody, Attractor, ContactAwareBody,
	/// PlayerInputController and its AudioSourcePool on the root; the "Graphics" child with the
	/// Animation (every clip the Player plays, with the events its AnimationHandler passes on); the
	/// three charge hands (colliders off until a punch delivers) and the grab hand on its front
	/// side; the suit rim; the hidden blink markers.
	/// </summary>
	public static GameObject BuildPlayerPrefab()
	{
		return Host.BuildPrefab("Player", go => {
			go.layer = 8;   // outside the staff's ray mask (layers 0, 9 and 12), children too
			var box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(0.7f, 1.4f, 1f);
			var body = go.AddComponent<Rigidbody>();
			body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
			var attractor = go.AddComponent<Attractor>();
			attractor.charge = Charge.Neutral;
			attractor.chargeable = false;
			attractor.fieldShape = FieldShape.Circular;
			attractor.strength = 1f;
			attractor.visualAffectiveness = 1f;
			attractor.ignoreSceneState = true;
			go.AddComponent<ContactAwareBody>();
			go.AddComponent<PlayerInputController>();
			go.AddComponent<AudioSourcePool>();
			go.AddComponent<Player>();

			var graphics = PlayerChild(go, "Graphics", Vector3.zero);
			graphics.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
			var animation = graphics.AddComponent<Animation>();
			PlayerClip(animation, "idle", 1f, WrapMode.Loop);
			PlayerClip(animation, "walk", 0.8f, WrapMode.Loop, "footstepSound", 0.2f, "footstepSound", 0.6f);
			PlayerClip(animation, "stop", 0.2f, WrapMode.Once);
			PlayerClip(animation, "push", 0.8f, WrapMode.Loop);
			PlayerClip(animation, "watch", 1f, WrapMode.Loop);
			PlayerClip(animation, "launch", 0.25f, WrapMode.Once, "launch", 0.25f);
			PlayerClip(animation, "wallLaunch", 0.25f, WrapMode.Once, "wallLaunch", 0.25f);
			PlayerClip(animation, "jump", 0.5f, WrapMode.Loop);
			PlayerClip(animation, "fall", 0.5f, WrapMode.Loop);
			PlayerClip(animation, "hang", 1f, WrapMode.Loop);
			PlayerClip(animation, "climb", 0.6f, WrapMode.Once, "handstepSound", 0.15f, "footstepWallSound", 0.35f);
			PlayerClip(animation, "punchForward", 0.35f, WrapMode.Once, "punchForward", 0.1f);
			PlayerClip(animation, "punchUp", 0.35f, WrapMode.Once, "punchUp", 0.1f);
			PlayerClip(animation, "punchDown", 0.35f, WrapMode.Once, "punchDown", 0.1f);
			PlayerClip(animation, "pickup", 1.5f, WrapMode.Once, "removePickupObject", 0.75f);
			PlayerClip(animation, "crown", 1.5f, WrapMode.Once, "throwCrown", 1.2f);
			PlayerClip(animation, "death", 1f, WrapMode.Once);
			animation.clip = animation["idle"].clip;
			graphics.AddComponent<AnimationHandler>();

			PlayerHand<ForwardHand>(go, "ForwardHand", new Vector3(0.55f, 0.1f, 0f), new Vector3(0.5f, 0.5f, 1f));
			PlayerHand<UpHand>(go, "UpHand", new Vector3(0.1f, 0.95f, 0f), new Vector3(0.6f, 0.5f, 1f));
			PlayerHand<DownHand>(go, "DownHand", new Vector3(0.1f, -0.95f, 0f), new Vector3(0.6f, 0.5f, 1f));

			var grab = PlayerChild(go, "GrabHand", new Vector3(0.45f, 0.6f, 0f));
			var grabBox = grab.AddComponent<BoxCollider>();
			grabBox.size = new Vector3(0.2f, 0.2f, 1f);
			grabBox.isTrigger = true;
			grab.AddComponent<GrabHand>();

			var rim = PlayerChild(go, "SuitRim", Vector3.zero);
			rim.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
			rim.AddComponent<exSprite>();
			rim.AddComponent<SuitRim>();

			PlayerChild(go, "Blink", Vector3.zero).AddComponent<Blink>().gameObject.SetActive(false);
			PlayerChild(go, "BlinkTarget", Vector3.zero).AddComponent<BlinkTarget>().gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// The popup: a Popup with one PopupElement (a GUITexture) per picture it flashes.
	/// </summary>
	public static GameObject BuildPopupPrefab()
	{
		return Host.BuildPrefab("Popup", go => {
			var popup = go.AddComponent<Popup>();
			popup.GlovePopup = PopupElementChild(go, "GlovePopup", 0f);
			popup.GloveKeysPopup = PopupElementChild(go, "GloveKeysPopup", 0.25f);
			popup.BlinkPopup = PopupElementChild(go, "BlinkPopup", 0f);
			popup.BlinkKeysPopup = PopupElementChild(go, "BlinkKeysPopup", 0.25f);
			popup.SuitPopup = PopupElementChild(go, "SuitPopup", 0f);
			popup.SuitKeysPopup = PopupElementChild(go, "SuitKeysPopup", 0.25f);
			popup.StaffPopup = PopupElementChild(go, "StaffPopup", 0f);
			popup.StaffKeysPopup = PopupElementChild(go, "StaffKeysPopup", 0.25f);
			popup.MapPopup = PopupElementChild(go, "MapPopup", 0f);
			popup.MapKeysPopup = PopupElementChild(go, "MapKeysPopup", 0.25f);
		});
	}

	// ---- The camera's screens: GameConfig's "deathScreen" and "fadeScreen" ----

	/// <summary>
	/// The death screen CameraController puts in front of the camera: CameraScreen with its mesh,
	/// the AudioSource it plays the death sound on, and the zoom-out its Animation plays.
	/// </summary>
	public static GameObject BuildDeathScreenPrefab()
	{
		return Host.BuildPrefab("DeathScreen", go => {
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse")) { color = Color.black };
			go.AddComponent<AudioSource>().playOnAwake = false;
			var animation = go.AddComponent<Animation>();
			animation.playAutomatically = false;
			animation.AddClip(new AnimationClip("zoomOut", 1f), "zoomOut");
			animation.clip = animation["zoomOut"].clip;
			go.AddComponent<CameraScreen>();
		});
	}

	/// <summary>
	/// The black cover CameraController fades in over the camera and out again once the level is
	/// in: a Fade on the material's colour, starting clear.
	/// </summary>
	public static GameObject BuildFadeScreenPrefab()
	{
		return Host.BuildPrefab("FadeScreen", go => {
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse")) { color = Color.black };
			go.AddComponent<Fade>().startAsZeroAlpha = true;
		});
	}

	// ---- Charges: GameConfig's "chargeImpact", "positiveRadioWave", "negativeRadioWave" ----

	/// <summary>
	/// The flash where a punch charges an attractor: ChargeImpact plays the ex2D "impact" clip and
	/// removes itself; the attractor tints its material with the charge's colour.
	/// </summary>
	public static GameObject BuildChargeImpactPrefab()
	{
		return Host.BuildPrefab("ChargeImpact", go => {
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
			go.AddComponent<exSprite>();
			var animation = go.AddComponent<exSpriteAnimation>();
			animation.playAutomatically = false;
			var impact = new exSpriteAnimClip();
			impact.name = "impact";
			impact.wrapMode = WrapMode.Once;
			for (int i = 0; i < 6; i++)
				impact.AddFrame(null, i, 0.05f);
			animation.animations.Add(impact);
			go.AddComponent<ChargeImpact>();
		});
	}

	/// <summary>
	/// A spark ChargeWave sends between an attractor and its followers, in the charge's colour.
	/// </summary>
	public static GameObject BuildRadioWavePrefab(Charge charge)
	{
		string name = charge == Charge.Positive ? "PositiveRadioWave" : "NegativeRadioWave";
		Color color = charge == Charge.Positive ? new Color(1f, 0.2f, 0.2f, 1f) : new Color(0.2f, 0.4f, 1f, 1f);
		return Host.BuildPrefab(name, go => {
			var material = new Material(Shader.Find("Particles/Additive"));
			material.SetColor("_TintColor", color);
			go.AddComponent<MeshRenderer>().material = material;
			go.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
		});
	}

	/// <summary>
	/// GameConfig's "soldierParticles": a burst of particles.
	/// </summary>
	public static GameObject BuildSoldierParticlesPrefab()
	{
		return Host.BuildPrefab("SoldierParticles", go => {
			var particles = go.AddComponent<ParticleSystem>();
			particles.loop = false;
			particles.duration = 1f;
			particles.startLifetime = 1f;
		});
	}

	static GameObject PlayerChild(GameObject parent, string name, Vector3 localPosition)
	{
		var child = new GameObject(name);
		child.layer = parent.layer;
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	static void PlayerHand<T>(GameObject player, string name, Vector3 localPosition, Vector3 size) where T : ChargeHand
	{
		var hand = PlayerChild(player, name, localPosition);
		var box = hand.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
		box.enabled = false;
		hand.AddComponent<T>();
	}

	/// <summary>
	/// Events come in (function name, time) pairs.
	/// </summary>
	static void PlayerClip(Animation animation, string name, float length, WrapMode wrapMode, params object[] events)
	{
		var clip = new AnimationClip(name, length);
		clip.wrapMode = wrapMode;
		for (int i = 0; i < events.Length; i += 2)
			clip.AddEvent(new AnimationEvent { functionName = (string)events[i], time = (float)events[i + 1] });
		animation.AddClip(clip, name);
	}

	static PopupElement PopupElementChild(GameObject popup, string name, float topMargin)
	{
		var child = PlayerChild(popup, name, Vector3.zero);
		var texture = child.AddComponent<GUITexture>();
		texture.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		var element = child.AddComponent<PopupElement>();
		element.rightMargin = 0.02f;
		element.topMargin = 0.02f + topMargin;
		return element;
	}
}
