using System;
using UnityEngine;
using Xunit;

/// Issue 10: the shared player prefab on a ground box, keys pressed through the host: it walks,
/// jumps and lands, hangs on a ledge and climbs it, the camera follows it within a rail, and a
/// kill zone kills it and the last checkpoint entered respawns it.
public class PlayerTests : World
{
	/// Index 1 in SceneIndexRegister, so a saved checkpoint reads back apart from a fresh save's 0.
	const string SceneName = "007TrialRun";

	GameObject root;

	/// The level (a Scene root with the ground box and what build adds), then the player from
	/// GameConfig's prefab at (x, 0.7), settled on the ground.
	Player Start(float x, Action build)
	{
		GameBuilders.BuildPlayerPrefab();
		GameBuilders.BuildPopupPrefab();
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
		Host.RegisterLevel(SceneName, () =>
		{
			root = LevelRoot(SceneName, 40f);
			if (build != null) build();
		});
		return LoadWithPlayer(SceneName, x);
	}

	[Fact]
	public void HoldingTheRightKeyWalksThePlayerRightAndTheLeftKeyWalksItLeft()
	{
		Player player = Start(0f, null);
		Animation animation = player.GetComponentInChildren<Animation>();

		Host.Press(KeyCode.D);
		Host.Run(60);
		Assert.InRange(player.transform.position.x, 3.5f, 4.1f);   // ~4 units a second
		Assert.True(animation.IsPlaying("walk"));
		Assert.False(player._turnedLeft());
		Host.Release(KeyCode.D);
		Host.Run(30);
		float stopped = player.transform.position.x;

		Hold(KeyCode.A, 60);
		Assert.InRange(player.transform.position.x, stopped - 4.1f, stopped - 3.3f);
		Assert.True(player._turnedLeft());
		Assert.Equal(0.7f, player.transform.position.y, 2);
	}

	[Fact]
	public void TheJumpKeyLiftsThePlayerAndItLandsAgain()
	{
		Player player = Start(0f, null);
		ContactAwareBody contacts = player.GetComponent<ContactAwareBody>();
		Assert.True(contacts.IsGrounded());

		Host.Press(KeyCode.Space);
		float peak = 0f;
		bool leftGround = false;
		for (int i = 0; i < 90; i++)
		{
			Host.Step();
			peak = Mathf.Max(peak, player.transform.position.y);
			leftGround |= !contacts.IsGrounded();
		}
		Host.Release(KeyCode.Space);

		Assert.True(leftGround);
		Assert.InRange(peak - 0.7f, 2f, 2.7f);   // 7 * 7 / (2 * 9.81) = 2.5
		Assert.True(contacts.IsGrounded());
		Assert.Equal(0.7f, player.transform.position.y, 1);
		Assert.Equal(0f, player.transform.position.x, 2);
	}

	[Fact]
	public void JumpingAtALedgeHangsOnItAndTheUpKeyClimbsOnTop()
	{
		Player player = Start(0f, () =>
		{
			GameObject block = BoxAt(root, "Block", new Vector3(4f, 1.25f, 0f), new Vector3(2f, 2.5f, 1f), false);
			GameObject ledge = BoxAt(block, "Ledge", new Vector3(3f, 2.5f, 0f), Vector3.one, true);
			ledge.transform.localScale = new Vector3(0.15f, 0.12f, 1f);
			ledge.AddComponent<Ledge>();
		});

		Hold(KeyCode.D, 60);   // walks into the block's side
		Assert.Equal(2.65f, player.transform.position.x, 1);
		Host.Run(1);
		Hold(KeyCode.Space, 60);
		Assert.True(player.IsLedgeHanging());
		Vector3 hanging = player.transform.position;
		Assert.Equal(2.55f, hanging.x, 1);
		Assert.Equal(1.9f, hanging.y, 1);
		Host.Run(30);   // hangs still
		Assert.Equal(hanging, player.transform.position);

		Hold(KeyCode.W, 60);
		Assert.False(player.IsLedgeHanging());
		Assert.Equal(3.4f, player.transform.position.x, 1);
		Assert.Equal(3.2f, player.transform.position.y, 1);   // standing on the block
		Host.Run(30);
		Assert.Equal(3.2f, player.transform.position.y, 1);
		Assert.True(player.Grounded());
	}

	[Fact]
	public void TheCameraFollowsThePlayerWithinItsRail()
	{
		Transform camera = null;
		Player player = Start(0f, () =>
		{
			GameObject cameraObject = ChildAt(null, "Main Camera", new Vector3(-30f, 10f, -25f));
			cameraObject.tag = "MainCamera";
			cameraObject.AddComponent<Camera>();
			cameraObject.AddComponent<Animation>();
			cameraObject.AddComponent<CameraController>().fixedPosTransition = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			camera = cameraObject.transform;

			Transform rail = ChildAt(root, "CameraRail", Vector3.zero).transform;
			rail.gameObject.AddComponent<CameraRail>().targetCameraDepth = 25f;
			BoxAt(rail.gameObject, "CameraPlayerArea", Vector3.zero, new Vector3(40f, 10f, 2f), true).AddComponent<CameraPlayerArea>();
			// The camera's centre may go from x -10 to 2 and y 0 to 4.
			BoxAt(rail.gameObject, "CameraArea", new Vector3(-4f, 2f, 0f), new Vector3(12f, 4f, 1f), true).AddComponent<CameraArea>();
		});
		Assert.Equal(new Vector3(0f, 1.7f, -25f), camera.position);   // on the player, a little above

		Host.Press(KeyCode.D);
		Host.Run(20);
		Assert.InRange(camera.position.x, 0.3f, player.transform.position.x);   // follows, behind
		Host.Run(70);
		Host.Release(KeyCode.D);
		Host.Run(30);
		Assert.True(player.transform.position.x > 5f);
		Assert.Equal(2f, camera.position.x, 2);   // held at the rail's end
		Assert.Equal(1.7f, camera.position.y, 2);
		Assert.Equal(-25f, camera.position.z, 2);
	}

	[Theory]
	[InlineData(0f, -25f)]
	[InlineData(180f, 25f)]
	public void ARailWithOnlyLimitsGetsAnAreaSmallerByTheCamerasView(float turn, float z)
	{
		GameObject rail = ChildAt(null, "CameraRail", Vector3.zero);
		BoxAt(rail, "CameraLimits", Vector3.zero, new Vector3(80f, 40f, 1f), true).AddComponent<CameraLimits>();
		rail.AddComponent<CameraRail>().targetCameraDepth = 25f;
		GameObject cameraObject = ChildAt(null, "Main Camera", new Vector3(0f, 0f, z));
		cameraObject.transform.rotation = Quaternion.Euler(0f, turn, 0f);
		Camera camera = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<CameraController>();
		Host.Run(2);

		// At depth 25 the view reaches 25 tan 30° up and that times the aspect across.
		float up = 25f * Mathf.Tan(30f * Mathf.Deg2Rad);
		Transform area = rail.GetComponentInChildren<CameraArea>().transform;
		Assert.Equal(80f - 2f * up * camera.aspect, area.localScale.x, 2);
		Assert.Equal(40f - 2f * up, area.localScale.y, 2);
	}

	[Fact]
	public void AKillZoneKillsThePlayerAndItRespawnsAtTheLastCheckpointEnteredAsSaved()
	{
		Checkpoint second = null;
		Player player = Start(0f, () =>
		{
			var scene = root.GetComponent<Scene>();
			Checkpoint first = BoxAt(root, "Checkpoint0", new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 2f), true).AddComponent<Checkpoint>();
			second = BoxAt(root, "Checkpoint1", new Vector3(3f, 1f, 0f), new Vector3(1f, 2f, 2f), true).AddComponent<Checkpoint>();
			first.target = second.target = GameConfig.config.player;
			scene.checkpoints = new Checkpoint[] { first, second };
			var zone = BoxAt(root, "KillZone", new Vector3(7f, 1f, 0f), new Vector3(1f, 2f, 2f), true).AddComponent<KillZone>();
			zone.usesAudioSources = false;
			zone.triggingTypes.Add("Player");
		});

		Host.Press(KeyCode.D);   // through the second checkpoint into the kill zone
		for (int i = 0; i < 150 && Player.player; i++) Host.Step();
		Host.Release(KeyCode.D);
		Assert.Null(Player.player);
		Assert.Same(second, player.checkpoint);
		Assert.True(player);   // the body stays a second

		Host.Run(61);
		Assert.False(player);
		Assert.Null(Player.player);
		Host.Run(30);   // 1.5 s after the death
		Player respawned = Player.player;
		Assert.NotNull(respawned);
		Assert.Equal(3f, respawned.transform.position.x, 2);
		Assert.Equal(0.7f, respawned.transform.position.y, 1);

		int sceneIndex = -1, checkpointIndex = -1;
		SavedGame.Load(s => { sceneIndex = s.sceneIndex; checkpointIndex = s.checkpointIndex; });
		Assert.Equal(1, sceneIndex);
		Assert.Equal(1, checkpointIndex);
	}
}
