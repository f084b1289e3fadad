using UnityEngine;
using Xunit;

/// Issue 22: the game starts as the example starts it, at the first level, and a new game from its
/// menu puts the player in the first scene, typed as the README types it.
public class StartTests : World
{
	[Fact]
	public void AKeySkipsTheIntroAndNewGameOnSlotOneSpawnsThePlayerAtTheFirstScenesCheckpoint()
	{
		Intro.used = false;   // as in a fresh process
		Program.Start();
		Program.Command("run 10");
		Assert.Equal(LevelBuilders.Intro, Application.loadedLevelName);
		Assert.True(Object.FindObjectOfType(typeof(Intro)));
		Assert.Equal("", Program.Screen());

		Program.Command("Return");   // skips the film: the main menu
		Program.Command("run 30");
		Assert.False(Object.FindObjectOfType(typeof(Intro)));
		Assert.Equal("New Game | Load | Options | Exit", Program.Screen());

		Program.Command("click New Game");
		Program.Command("run 60");
		Assert.Equal("Empty | Empty | Empty | Back", Program.Screen());
		Assert.False(Player.player);

		Program.Command("click Slot1");   // empty: the game starts in it
		Program.Command("run 120");
		Assert.Equal("", Program.Screen());
		Scene scene = GameObject.Find("/" + LevelBuilders.FirstScene).GetComponent<Scene>();
		Player player = Player.player;
		Assert.True(player);
		Assert.Same(scene.checkpoints[0], player.checkpoint);
		Assert.True(scene.checkpoints[0].collider.bounds.Contains(player.transform.position));
		Assert.True(player.Grounded());
		Assert.False(SavedGame.IsEmptySavedGame(1));
	}
}
