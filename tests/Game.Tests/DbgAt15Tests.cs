using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class DbgAt15Tests : World
{
	readonly ITestOutputHelper o;
	public DbgAt15Tests(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void D()
	{
		GameObject crate = Host.BuildPrefab("Crate", g => { g.AddComponent<BoxCollider>(); g.AddComponent<Rigidbody>(); });
		Spawner spawner = null;
		Host.Build(() =>
		{
			var g = new GameObject("CrateSpawner");
			g.transform.position = new Vector3(0f, 3f, 0f);
			g.AddComponent<SpawnerToken>().spawnerName = "DbgCrates";
			spawner = g.AddComponent<SpawnerOnAwake>();
			spawner.target = crate;
			spawner.units = 2;
			spawner.waitSeconds = 0.5f;
			spawner.liveSeconds = 0f;
		});
		for (int i = 0; i < 10; i++) { Host.Run(30); o.WriteLine(i + " " + spawner.transform.childCount); }
	}
}
