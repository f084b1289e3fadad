using UnityEngine;

/// <summary>
/// AudioSource priorities, 0 the most important and 255 the least: when more sources play than
/// the mixer has voices, the least important are dropped first. Music, ambience, the menu and the
/// player outrank everything placed in the world; world sounds lose importance with their distance
/// from the listener.
/// </summary>
public static class SoundPriority
{
	public const int Music = 0;
	public const int Ambience = 8;
	public const int Menu = 16;
	public const int PlayerPriority = 32;
	public const int Default = 128;

	/// <summary>
	/// Beyond this distance from the listener (in the plane of play) a world sound has its least
	/// importance; it is the range the game treats as near the player.
	/// </summary>
	const float nearbyDistance = 20f;

	public static int NearbyObject(Vector3 position)
	{
		return ByDistance(position, 64, 192);
	}

	/// <summary>
	/// Short hits are lost for good if dropped, so they stay ahead of other world sounds.
	/// </summary>
	public static int Impact(Vector3 position)
	{
		return ByDistance(position, 48, 176);
	}

	/// <summary>
	/// A dropped loop comes back when a voice frees, so loops give way to one-shots.
	/// </summary>
	public static int Loop(Vector3 position)
	{
		return ByDistance(position, 96, 224);
	}

	/// <summary>
	/// Cogs tick in numbers and matter least.
	/// </summary>
	public static int Cog(Vector3 position)
	{
		return ByDistance(position, 128, 255);
	}

	static int ByDistance(Vector3 position, int near, int far)
	{
		Vector3 listener = MicController.mic.transform.position;
		float distance = new Vector2(position.x - listener.x, position.y - listener.y).magnitude;
		return Mathf.RoundToInt(Mathf.Lerp(near, far, distance / nearbyDistance));
	}
}
