using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// Every test starts from an empty engine world with its own save folder.
public abstract class World : IDisposable
{
	protected readonly string saveDir;

	protected World()
	{
		Host.Reset();
		saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saveDir);
		Host.persistentDataPath = saveDir;
	}

	public virtual void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(saveDir, true); } catch (IOException) { }
	}

	// ---- setup pieces the test classes share ----

	/// A new object under parent (at the top when null) at the local position.
	protected static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = localPosition;
		return g;
	}

	/// A new object under parent (at the top when null) at the world position.
	protected static GameObject ChildAt(GameObject parent, string name, Vector3 position)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.position = position;
		return g;
	}

	/// A box collider of the size on a new child at the local position.
	protected static GameObject Box(GameObject parent, string name, Vector3 localPosition, Vector3 size, bool trigger)
	{
		return Boxed(Child(parent, name, localPosition), size, trigger);
	}

	/// A box collider of the size on a new child at the world position.
	protected static GameObject BoxAt(GameObject parent, string name, Vector3 position, Vector3 size, bool trigger)
	{
		return Boxed(ChildAt(parent, name, position), size, trigger);
	}

	static GameObject Boxed(GameObject g, Vector3 size, bool trigger)
	{
		var box = g.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return g;
	}

	/// An Animation on g (the one it has, or a new one) with the named clip of the length as its
	/// clip, not played on its own.
	protected static Animation Animated(GameObject g, string clip, float length)
	{
		var animation = g.GetComponent<Animation>() ?? g.AddComponent<Animation>();
		animation.playAutomatically = false;
		animation.AddClip(new AnimationClip(clip, length), clip);
		animation.clip = animation[clip].clip;
		return animation;
	}

	/// A clip of the name, length and wrap mode added to the animation, with an event calling evt
	/// at the time when evt is given.
	protected static void AddClip(Animation animation, string name, float length, WrapMode mode, string evt = null, float at = 0f)
	{
		var clip = new AnimationClip(name, length);
		clip.wrapMode = mode;
		if (evt != null)
			clip.AddEvent(new AnimationEvent { functionName = evt, time = at });
		animation.AddClip(clip, name);
	}

	/// An ex2D clip of one frame (index 0) lasting length, with an event calling evt at the time
	/// when evt is given.
	protected static exSpriteAnimClip SpriteClip(string name, float length, WrapMode mode, string evt = null, float at = 0f)
	{
		var clip = new exSpriteAnimClip();
		clip.name = name;
		clip.wrapMode = mode;
		clip.AddFrame(null, 0, length);
		if (evt != null)
			clip.eventInfos.Add(new exSpriteAnimClip.EventInfo { time = at, methodName = evt });
		return clip;
	}

	/// The shared player prefab in GameConfig, keys on the standard controller set.
	protected static void PlayerPrefab()
	{
		GameBuilders.BuildPlayerPrefab();
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
	}

	/// The player from GameConfig's prefab at (x, 0.7), standing height above ground at y 0.
	protected static Player SpawnPlayer(float x)
	{
		return (Player)UnityEngine.Object.Instantiate(GameConfig.config.player, new Vector3(x, 0.7f, 0f), Quaternion.identity);
	}

	/// A staff's charge hand of the charge at the place: a small box the staff's beam would end in.
	protected static StaffChargeHand StaffHand(Vector3 position, Charge charge)
	{
		var hand = new GameObject("StaffHand");
		hand.transform.position = position;
		hand.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 1f);
		StaffChargeHand staff = hand.AddComponent<StaffChargeHand>();
		staff.charge = charge;
		return staff;
	}

	/// A level's root named after it with its Scene and a ground box groundWidth wide whose top is
	/// at y 0.
	protected static GameObject LevelRoot(string name, float groundWidth)
	{
		var root = new GameObject(name);
		root.AddComponent<Scene>();
		BoxAt(root, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(groundWidth, 1f, 1f), false);
		return root;
	}

	/// Loads the level, then the player from GameConfig's prefab at (x, 0.7), settled for 30
	/// frames.
	protected static Player LoadWithPlayer(string level, float x)
	{
		Host.LoadLevel(level);
		Player player = SpawnPlayer(x);
		Host.Run(30);
		return player;
	}

	/// Holds the key down for the frames, then lets it go.
	protected static void Hold(KeyCode key, int frames)
	{
		Host.Press(key);
		Host.Run(frames);
		Host.Release(key);
	}
}
