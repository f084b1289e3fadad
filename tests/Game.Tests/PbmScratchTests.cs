using UnityEngine;
using Xunit;
public class PbmScratchTests : World
{
	[Fact]
	public void Probe()
	{
		GameBuilders.BuildPlayerPrefab();
		TeslagradInput.ChangeControllerSetTo(ControllerSet.Standard);
		Player p = null;
		Host.Build(() => {
			var g = new GameObject("Ground"); g.transform.position = new Vector3(0f, -0.5f, 0f);
			var b = g.AddComponent<BoxCollider>(); b.size = new Vector3(60f, 1f, 6f);
			p = (Player)Object.Instantiate(GameConfig.config.player, new Vector3(0f, 0.7f, 0f), Quaternion.identity);
		});
		var s = "";
		Host.Press(KeyCode.D);
		for (int i = 0; i < 12; i++) { Host.Run(10); s += p.transform.position.x.ToString("0.00") + " "; }
		Assert.Fail(s);
	}
}
