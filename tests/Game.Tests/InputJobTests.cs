/*
 * Checks TeslagradInput's key bindings under two controller sets, and checks KillZone, which is
 * given its trigger types by name, through the host loop.
 */
using UnityEngine;
using Xunit;

/// Issue 6: the input class's key bindings and Lethal's type names.
public class InputJobTests : World
{
	[Fact]
	public void TheInputClassAnswersGetKeyForTheKeysOfTheActiveSet()
	{
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
		// With Space and the right arrow held, the Standard set reads them as Jump and Positive,
		// not MoveRight.
		Host.Press(KeyCode.Space);
		Host.Press(KeyCode.RightArrow);
		Host.Step();
		Assert.True(TeslagradInput.GetKey(InputType.Jump));
		Assert.True(TeslagradInput.GetKey(InputType.Positive));
		Assert.False(TeslagradInput.GetKey(InputType.MoveRight));
		Assert.False(TeslagradInput.GetKey(InputType.Negative));

		TeslagradInput.ChangeControllerSetTo(ControllerSet.StandardAlt);   // arrows move, WASD charge
		// A step lets the new set's bindings apply to the keys still held.
		Host.Step();
		Assert.True(TeslagradInput.GetKey(InputType.Jump));
		Assert.True(TeslagradInput.GetKey(InputType.MoveRight));
		Assert.False(TeslagradInput.GetKey(InputType.Positive));
		// Leaves the Standard set active again after the test.
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
	}

	[Fact]
	public void KillZoneResolvesItsTypeNamesAndKillsWhatEntersOfThoseTypes()
	{
		KillZone zone = null;
		GameObject box = null, other = null;
		Host.Build(() =>
		{
			var g = new GameObject("KillZone");
			g.AddComponent<BoxCollider>().isTrigger = true;
			zone = g.AddComponent<KillZone>();
			zone.usesAudioSources = false;
			// The types are given by name; KillsPlayer is true because "Player" is among them.
			zone.triggingTypes.Add("Player");
			zone.triggingTypes.Add("SpeedLimited");
			box = new GameObject("Box");
			box.transform.position = new Vector3(0f, 3f, 0f);
			box.AddComponent<BoxCollider>();
			box.AddComponent<Rigidbody>();
			box.AddComponent<SpeedLimited>().maxSpeed = 20f;
			other = new GameObject("Stone");
			// The stone starts 1.5 above the box and has none of the listed types.
			other.transform.position = new Vector3(0f, 4.5f, 0f);
			other.AddComponent<BoxCollider>();
			other.AddComponent<Rigidbody>();
		});
		Assert.True(zone.KillsPlayer());

		Host.Run(60);   // both fall into the zone: only the one of a named type is killed
		// A destroyed Unity object converts to false, so this checks that the box is gone; the
		// stone survives and falls below 0.5, through a trigger that does not stop it.
		Assert.False(box);
		Assert.True(other);
		Assert.True(other.transform.position.y < 0.5f);
	}
}
