using UnityEngine;

/// <summary>
/// The levels the game loads, built in code as their scenes would hold them, and registered in the
/// build order: the intro (index 0, the first level the engine loads) and the first game scene,
/// under the internal name SceneIndexRegister gives it, which the intro's scene loader loads
/// additively when the menu starts a new game and the menu's Load loads for a saved game. Shared
/// by the example and the tests.
/// </summary>
public static class LevelBuilders
{
	public const string Intro = "Intro";

	/// <summary>
	/// The film's length: unless a key skips it, the menu opens when it ends.
	/// </summary>
	public const float FilmLength = 20f;

	/// <summary>
	/// The camera looks along +z from this far in front of the street, the depth of the rails.
	/// </summary>
	public const float CameraDepth = 25f;

	/// <summary>
	/// Where the title street stops its end house: this far right of the camera's centre
	/// (IntroMenuTrigger's stop line). The home's door there is the first scene's checkpoint.
	/// </summary>
	public const float HomeStop = 15f;

	public static string FirstScene
	{
		get { return SceneIndexRegister.GetInternalName(0); }
	}

	/// <summary>
	/// Registers the intro and the first scene. The menu and the player prefabs are the ones the
	/// intro's menu and the home hold.
	/// </summary>
	public static void RegisterLevels(GameObject menuPrefab, GameObject playerPrefab)
	{
		Host.RegisterLevel(Intro, () => BuildIntro(menuPrefab, playerPrefab));
		Host.RegisterLevel(FirstScene, () => BuildFirstScene(playerPrefab));
	}

	// ---- the intro ----

	/// <summary>
	/// The intro level: the game's camera (CameraController, the pause menu's blur), the film with
	/// its sound and the menu it opens, and the title street. The street scrolls by (houses
	/// spawned at its right end and removed at its left, the ground's texture scrolling) until
	/// the menu starts a new game: then the scene loader for the first scene turns on, the home
	/// comes in and stops at the stop line, and the player, at home until then, turns on at its
	/// door.
	/// </summary>
	public static void BuildIntro(GameObject menuPrefab, GameObject playerPrefab)
	{
		var cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0f, 3f, -CameraDepth);
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<Animation>();
		cameraObject.AddComponent<BlurEffect>().enabled = false;
		cameraObject.AddComponent<CameraController>().fixedPosTransition = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		var introObject = new GameObject("Intro");
		var film = new MovieTexture("IntroFilm", FilmLength);
		introObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse")) { mainTexture = film };
		var sound = introObject.AddComponent<AudioSource>();
		sound.playOnAwake = false;
		sound.clip = new AudioClip("IntroFilmSound", FilmLength);
		var intro = introObject.AddComponent<Intro>();
		intro.movieTexture = film;
		intro.audioSource = sound;
		intro.menuPrefab = menuPrefab;

		BuildTitleStreet(playerPrefab);
	}

	static void BuildTitleStreet(GameObject playerPrefab)
	{
		var street = new GameObject("TitleStreet");

		var ground = Block(street, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(80f, 1f, 2f), new Color(0.3f, 0.3f, 0.3f));
		var scroller = ground.AddComponent<GroundTextureScroller>();

		var houses = Child(street, "Houses", Vector3.zero);
		var spawner = houses.AddComponent<RandomHouse>();
		spawner.housePrefabs = new HouseInfo[] {
			BuildHousePrefab("StreetHouse", 6f, HouseInfo.HouseFreq.Often, new Color(0.5f, 0.4f, 0.3f)),
			BuildHousePrefab("StreetHouseTall", 4f, HouseInfo.HouseFreq.Normal, new Color(0.4f, 0.4f, 0.5f)),
		};
		spawner.timeBetweenHouseSpawns = 2f;
		spawner.randomSpawnTimeMargin = 2f;
		spawner.speedOfHouses = -3;
		spawner.lengthMatters = true;
		spawner.startPoint = Child(houses, "StartPoint", new Vector3(30f, 3f, 3f)).transform;
		spawner.endPoint = Child(houses, "EndPoint", new Vector3(-30f, 3f, 3f)).transform;
		spawner.startingHouses = new HouseInfo[] {
			House(houses, "StreetHouse1", new Vector3(-12f, 3f, 3f), 6f),
			House(houses, "StreetHouse2", new Vector3(0f, 3f, 3.05f), 6f),
			House(houses, "StreetHouse3", new Vector3(12f, 3f, 3.02f), 6f),
		};

		// The home waits off screen on the right; once the game starts it is pushed left (its
		// speed is negative) until it reaches the stop line.
		var home = House(street, "Home", new Vector3(HomeStop + 12f, 3f, 3f), 8f);
		home.isHome = true;
		var player = (GameObject)Object.Instantiate(playerPrefab);
		player.name = playerPrefab.name;
		player.transform.parent = home.transform;
		player.transform.localPosition = new Vector3(0.5f, -2.3f, -3f);
		player.SetActive(false);
		home.objectToTurnOnWhenGameStart = player;

		var loader = Child(street, "FirstSceneLoader", Vector3.zero);
		loader.AddComponent<SceneLoader>().scene = FirstScene;
		loader.SetActive(false);

		var trigger = street.AddComponent<IntroMenuTrigger>();
		trigger.houseControllers = new RandomHouse[] { spawner };
		trigger.allScrollers = new GroundTextureScroller[] { scroller };
		trigger.endHouse = home;
		trigger.endHouseSpeed = -12.5f;
		trigger.objectsThatActivate = new GameObject[] { loader };
	}

	static HouseInfo BuildHousePrefab(string name, float length, HouseInfo.HouseFreq frequency, Color color)
	{
		HouseInfo house = null;
		Host.BuildPrefab(name, go => {
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse")) { color = color };
			house = go.AddComponent<HouseInfo>();
			house.lengthOfHouse = length;
			house.howOftenDoesItAppear = frequency;
		});
		return house;
	}

	static HouseInfo House(GameObject parent, string name, Vector3 position, float length)
	{
		var go = Child(parent, name, position);
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse")) { color = new Color(0.5f, 0.4f, 0.3f) };
		var house = go.AddComponent<HouseInfo>();
		house.lengthOfHouse = length;
		return house;
	}

	// ---- the first scene ----

	/// <summary>
	/// The first game scene, additive: its root, named after the scene, carries the Scene and its
	/// checkpoint list; the SceneArea turns the scene on when the player is in it. The street goes
	/// on from the home's door, where the checkpoint is: the glove on its pedestal, a chargeable
	/// box, a wall at the end; one camera rail over all of it.
	/// </summary>
	public static void BuildFirstScene(GameObject playerPrefab)
	{
		var root = new GameObject(FirstScene);
		var scene = root.AddComponent<Scene>();

		var area = Child(root, "SceneArea", new Vector3(37f, 6f, 0f));
		Trigger(area, new Vector3(50f, 16f, 4f));
		area.AddComponent<SceneArea>();

		Block(root, "Ground", new Vector3(37f, -0.5f, 0f), new Vector3(50f, 1f, 2f), new Color(0.35f, 0.3f, 0.25f));
		Block(root, "Wall", new Vector3(61.5f, 5f, 0f), new Vector3(1f, 10f, 2f), new Color(0.35f, 0.3f, 0.25f));

		var checkpointObject = Child(root, "Checkpoint", new Vector3(HomeStop + 0.5f, 1.5f, 0f));
		Trigger(checkpointObject, new Vector3(3f, 3f, 2f));
		var checkpoint = checkpointObject.AddComponent<Checkpoint>();
		checkpoint.target = playerPrefab.GetComponent<Player>();
		scene.checkpoints = new Checkpoint[] { checkpoint };

		var glove = Child(root, "Glove", new Vector3(HomeStop + 7f, 0.5f, 0f));
		glove.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse")) { color = new Color(0.8f, 0.6f, 0.2f) };
		Trigger(glove, new Vector3(0.5f, 1f, 2f));
		glove.AddComponent<Glove>();
		var pickup = glove.AddComponent<Pickup>();
		pickup.pickup = PickupThings.Glove;
		pickup.objectToDestroy = glove;

		// Stepping on the pedestal walks the player on to the glove.
		var pedestalObject = Child(root, "GlovePedestal", new Vector3(HomeStop + 5f, 1f, 0f));
		Trigger(pedestalObject, new Vector3(0.5f, 2f, 2f));
		var pedestal = pedestalObject.AddComponent<GlovePedestal>();
		pedestal.glove = glove;
		pedestal.thing = PickupThings.Glove;
		pedestal.walkDirection = PedestalWalkDirection.Right;

		ChargedBox(root, "Box", new Vector3(HomeStop + 11f, 0.75f, 0f), 1.5f);

		var railObject = Child(root, "CameraRail", new Vector3(37f, 4f, 0f));
		var rail = railObject.AddComponent<CameraRail>();
		rail.targetCameraDepth = CameraDepth;
		var playerArea = Child(railObject, "CameraPlayerArea", Vector3.zero);
		Trigger(playerArea, new Vector3(50f, 16f, 4f));
		playerArea.AddComponent<CameraPlayerArea>().rail = rail;
		var cameraArea = Child(railObject, "CameraArea", new Vector3(0f, 0f, 0f));
		Trigger(cameraArea, new Vector3(30f, 4f, 1f));
		cameraArea.AddComponent<CameraArea>();
	}

	/// <summary>
	/// A box a punch charges: Attractor (neutral, chargeable) with its sound emitter and buffer,
	/// the BasicAttractor that shows the charge by material.
	/// </summary>
	static void ChargedBox(GameObject parent, string name, Vector3 position, float size)
	{
		var box = Child(parent, name, position);
		box.transform.localScale = new Vector3(size, size, 1f);
		box.AddComponent<BoxCollider>();
		var body = box.AddComponent<Rigidbody>();
		body.mass = 2f;
		body.drag = 4f;
		body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		var neutral = new Material(Shader.Find("Diffuse")) { color = new Color(0.5f, 0.5f, 0.5f) };
		box.AddComponent<MeshRenderer>().material = neutral;
		var attractor = box.AddComponent<Attractor>();
		attractor.charge = Charge.Neutral;
		attractor.chargeable = true;
		attractor.fieldShape = FieldShape.Square;
		attractor.strength = 1f;
		attractor.visualAffectiveness = 1f;
		box.AddComponent<AudioSourcePool>();
		box.AddComponent<ChargeSoundEmitter>();
		var basic = box.AddComponent<BasicAttractor>();
		basic.neutralMaterial = neutral;
		basic.positiveMaterial = new Material(Shader.Find("Diffuse")) { color = new Color(0.9f, 0.2f, 0.2f) };
		basic.negativeMaterial = new Material(Shader.Find("Diffuse")) { color = new Color(0.2f, 0.3f, 0.9f) };
	}

	// ---- pieces ----

	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	static GameObject Block(GameObject parent, string name, Vector3 localPosition, Vector3 size, Color color)
	{
		var block = Child(parent, name, localPosition);
		block.AddComponent<BoxCollider>().size = size;
		block.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse")) { color = color };
		return block;
	}

	static void Trigger(GameObject go, Vector3 size)
	{
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
	}
}
