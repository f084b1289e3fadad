// Stand-in for the game's Steam store wrapper: achievements are recorded, never sent anywhere,
// and the game is never restarting through the store client.
using System.Collections.Generic;

public static class Steam
{
	/// <summary>Achievements unlocked so far, each once, in unlock order.</summary>
	public static List<string> achievements = new List<string>();

	/// <summary>True only while the store client relaunches the game; it never does here.</summary>
	public static bool restarting = false;

	public static void Achievement(string name)
	{
		if (!achievements.Contains(name))
			achievements.Add(name);
	}
}
