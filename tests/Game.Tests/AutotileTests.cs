/*
 * Tests Autotile mesh building, the staff beam made by StaffBeam.CreateBeam, and how TrollBullet
 * reacts to the wall it hits, all advanced by Host frames. Walls are unit BoxColliders placed by
 * Box, so a wall at y = 5 has its underside at 4.5 and one at x = 3 has its face at 2.5.
 */
using UnityEngine;
using Xunit;

/// Issue 14: Autotile meshes, the staff beam's AutotileAnimations, and walls found by TrollBullet.
public class AutotileTests : World
{
	static GameObject Box(string name, Vector3 position)
	{
		var g = new GameObject(name);
		g.transform.position = position;
		g.AddComponent<BoxCollider>();
		return g;
	}

	[Fact]
	public void AutotileScaledThreeByOneBuildsThreeTilesOfSixVerticesAndFollowsItsScale()
	{
		var wall = new GameObject("Wall");
		wall.transform.localScale = new Vector3(3f, 1f, 1f);
		wall.AddComponent<Autotile>();
		Host.Step();

		Mesh mesh = wall.GetComponent<MeshFilter>().sharedMesh;
		// Three tiles of two unshared triangles each give 3 × 6 = 18 vertices, and the index list
		// is just 0 to 17 in order.
		Assert.Equal(18, mesh.vertexCount);
		Assert.Equal(Range(18), mesh.triangles);
		// Tile i spans a third of the unit quad; the tiles take the start, middle and end pieces.
		Vector3[] v = mesh.vertices;
		Vector2[] uv = mesh.uv;
		for (int tile = 0; tile < 3; tile++)
		{
			// Tile 1, for example, starts at −0.5 + 1/3 ≈ −0.1667 with u = 1/3 and ends at x ≈
			// 0.1667.
			Assert.Equal(-0.5f + tile / 3f, v[6 * tile].x, 4);
			Assert.Equal(-0.5f + (tile + 1) / 3f, v[6 * tile + 2].x, 4);
			Assert.Equal(tile / 3f, uv[6 * tile].x, 4);
		}

		wall.transform.localScale = new Vector3(2f, 2f, 1f);   // rescaled: rebuilt as 2 x 2 tiles
		// The next frame rebuilds the mesh for the new scale: 2 × 2 = 4 tiles, so 24 indices.
		Host.Step();
		Assert.Equal(Range(24), wall.GetComponent<MeshFilter>().sharedMesh.triangles);
	}

	static int[] Range(int n)
	{
		var a = new int[n];
		for (int i = 0; i < n; i++) a[i] = i;
		return a;
	}

	[Fact]
	public void StaffBeamOfEachChargeShowsThatChargesSetsAndStretchesToTheColliderAbove()
	{
		string[] colour = { "Red", "Blue", "Black" };
		string[] pieces = { "Start", "Beam", "End", "EndSplash" };
		string[] keys = { "StaffBeamStart", "StaffBeam", "StaffBeamEnd", "StaffBeamSplash" };
		var wall = Box("Ceiling", new Vector3(0f, 5f, 0f));   // its underside at y = 4.5
		for (int c = 0; c < 3; c++)
		{
			var holder = new GameObject("Holder" + c);
			var hit = new RaycastHit();
			// The beam is cast from the origin straight up, and the charge index c picks the
			// colour, so the keys end in Red, Blue or Black.
			StaffBeam beam = StaffBeam.CreateBeam(holder.transform, Vector3.one, Vector3.zero, Vector3.up, ref hit, (Charge)c);
			Host.Step();

			Transform parent = beam.transform.parent;
			for (int p = 0; p < 4; p++)
			{
				var piece = parent.Find(pieces[p]).GetComponent<AutotileAnimation>();
				string key = keys[p] + colour[c];
				Assert.Equal(key, piece.tilesetKey);
				Assert.Same(AutotileConfig.config.animationSets[key].material, piece.renderer.sharedMaterial);
			}
			Assert.Same(wall.collider, hit.collider);
			Assert.Equal(4.5f, hit.distance, 3);
			// The beam piece spans origin to hit point: centred half way, 4.5 units long in world.
			Assert.Equal(2.25f, beam.transform.position.y, 3);
			// Half of 4.5 gives the 2.25 centre, and the length shows in the x of the world scale.
			Assert.Equal(4.5f, beam.transform.lossyScale.x, 3);
			Assert.False(beam.raycastFail);
		}
	}

	[Fact]
	public void TrollBulletGrowsOnHittingAnAutotileWallButNotAPlainOne()
	{
		GameObject spark = Host.BuildPrefab("Spark", g => { });
		GameObject toTile = null, toPlain = null;
		Host.Build(() =>
		{
			var tile = Box("TileWall", new Vector3(3f, 0f, 0f));
			tile.AddComponent<Autotile>();
			Box("PlainWall", new Vector3(-3f, 0f, 0f));
			// Each bullet starts 2 units from its wall's centre and moves toward it at 5 a second;
			// with radius 0.25 it touches the face at 2.5 after 0.25 s, well inside the 30 frames
			// run.
			toTile = Bullet("ToTile", new Vector3(1f, 0f, 0f), 5f, spark);
			toPlain = Bullet("ToPlain", new Vector3(-1f, 0f, 0f), -5f, spark);
		});

		Host.Run(30);
		var grown = toTile.GetComponent<TrollBullet>();
		Assert.Equal(1f, grown.impact);
		Assert.Equal(1.7f, toTile.transform.localScale.x, 4);
		Assert.Equal(2f, toTile.GetComponent<Attractor>().strength, 4);
		// Growth is checked on everything it changes: impact, scale, the Attractor strength and
		// the body mass.
		Assert.Equal(1.01f, toTile.rigidbody.mass, 4);
		Assert.Equal(0f, toPlain.GetComponent<TrollBullet>().impact);
		Assert.Equal(1f, toPlain.transform.localScale.x);
	}

	static GameObject Bullet(string name, Vector3 position, float vx, GameObject spark)
	{
		var g = new GameObject(name);
		g.transform.position = position;
		g.AddComponent<SphereCollider>().radius = 0.25f;
		var body = g.AddComponent<Rigidbody>();
		// Gravity is off, so the bullet moves only along x, and its speed is the absolute
		// velocity.
		body.useGravity = false;
		body.velocity = new Vector3(vx, 0f, 0f);
		g.AddComponent<Attractor>().strength = 1f;
		var bullet = g.AddComponent<TrollBullet>();
		bullet.speed = Mathf.Abs(vx);
		bullet.sparkPrefab = spark;
		return g;
	}
}
