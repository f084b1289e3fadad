using UnityEngine;
using Xunit;

/// Issue 22: the game starts as the example starts it, at the first level, and a new game from the
/// menu puts the player in the first scene.
public class StartTests : World
{
	static void Key(KeyCode key, int frames)
	{
		Host.Press(key);
		Host.Run(frames);
		Host.Release(key);
		Host.Run(60);
	}

	[Fact]
	public void AKeySkipsTheIntroAndNewGameOnSlotOneSpawnsThePlayerAtTheFirstScenesCheckpoint()
	{
		Intro.used = false;   // as in a fresh process
		Program.Start();
		Host.Run(10);
		Assert.Equal(LevelBuilders.Intro, Application.loadedLevelName);
		Assert.True(Object.FindObjectOfType(typeof(Intro)));
		Assert.False(Player.player);

		Key(KeyCode.Return, 1);   // skips the film: the main menu opens
		Assert.False(Object.FindObjectOfType(typeof(Intro)));
		Assert.Equal("New Game | Load | Options | Exit", Program.Screen());

		Key(KeyCode.Return, 1);   // New Game: the slots
		Assert.Equal("Empty | Empty | Empty | Back", Program.Screen());
		Key(KeyCode.RightArrow, 1);
		Key(KeyCode.Return, 1);   // slot 1, empty: the game starts
		Host.Run(120);

		Assert.False(TeslaGUIManager.manager);
		Scene scene = GameObject.Find("/" + LevelBuilders.FirstScene).GetComponent<Scene>();
		Player player = Player.player;
		Assert.True(player);
		Assert.Same(scene.checkpoints[0], player.checkpoint);
		Assert.True(player.Grounded());
		Assert.True(scene.checkpoints[0].collider.bounds.Contains(player.transform.position));
		Assert.False(SavedGame.IsEmptySavedGame(1));
	}
}
