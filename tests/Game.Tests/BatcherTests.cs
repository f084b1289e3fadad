/*
 * Tests the sprite batcher's helpers directly on objects built by the host, without the editor.
 * The tests cover which children may join a batch, which shader a batch takes, and how a split is
 * undone. Sprite gives each child an 8×8 texture, a material of the given shader and an empty
 * mesh, so only the change each test adds decides the outcome.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// Issue 21: the editor's sprite batcher, called as the editor calls it on a scene's objects.
public class BatcherTests : World
{
	/// A textured sprite quad: MeshRenderer with a material, MeshFilter.
	static GameObject Sprite(string name, Transform parent, Shader shader)
	{
		var g = new GameObject(name);
		g.transform.parent = parent;
		var material = new Material(shader);
		material.mainTexture = new Texture2D(8, 8);
		g.AddComponent<MeshRenderer>().sharedMaterial = material;
		g.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		return g;
	}

	[Fact]
	public void ObjectCheckerSortsChildrenIntoBatchableAndNot()
	{
		Shader main = Shader.Find("Transparent/Diffuse"), other = Shader.Find("Particles/Additive");
		GameObject root = null, plain = null, untextured = null, hidden = null, scripted = null, tiled = null, particles = null, otherShader = null;
		Host.Build(() =>
		{
			root = new GameObject("Batch");
			root.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = new Texture2D(8, 8) };
			root.AddComponent<MeshFilter>();
			// Glow is added first, so it is the first child, and its Particles/Additive shader is
			// the one FirstValidShader returns.
			otherShader = Sprite("Glow", root.transform, other);
			plain = Sprite("Wall", root.transform, main);
			untextured = Sprite("Untextured", root.transform, main);
			untextured.renderer.sharedMaterial.mainTexture = null;
			hidden = Sprite("Hidden", root.transform, main);
			hidden.renderer.enabled = false;
			scripted = Sprite("Scripted", root.transform, main);
			scripted.AddComponent<Debugger>();
			tiled = Sprite("Tiles", root.transform, main);
			tiled.AddComponent<Autotile>();
			particles = Sprite("Sparks", root.transform, main);
			particles.AddComponent<ParticleAnimator>();
		});

		// Each child differs from a plain sprite in one way: no texture, a disabled renderer, a
		// Debugger script, an Autotile (batchable only when autotiles are allowed), a
		// ParticleAnimator, or a shader other than main.
		SimpleChildBatchType Type(GameObject g, bool autotiles) { return SimpleSpriteBatcherObjectChecker.GetChildBatchType(main, g, true, autotiles); }
		Assert.Equal(SimpleChildBatchType.Main, Type(plain, false));
		Assert.Equal(SimpleChildBatchType.Not, Type(untextured, false));
		Assert.Equal(SimpleChildBatchType.Not, Type(hidden, false));
		Assert.Equal(SimpleChildBatchType.Not, Type(scripted, true));
		Assert.Equal(SimpleChildBatchType.Not, Type(tiled, false));
		Assert.Equal(SimpleChildBatchType.Main, Type(tiled, true));
		Assert.Equal(SimpleChildBatchType.Not, Type(particles, false));
		Assert.Equal(SimpleChildBatchType.Not, Type(otherShader, false));
		// Without the shader check the first valid child (not the batch itself) gives the shader.
		Assert.Same(other, SimpleSpriteBatcher.FirstValidShader(root, false));
	}

	[Fact]
	public void SplitterRestoreAllPutsBatchedChildrenBackAndRemovesTheBatchers()
	{
		Shader shader = Shader.Find("Transparent/Diffuse");
		GameObject level = null, wall = null, backdrop = null, batch = null;
		SimpleBatcherSplitter splitter = null;
		Host.Build(() =>
		{
			level = new GameObject("Level");
			wall = Sprite("Wall", level.transform, shader);
			wall.AddComponent<MaterialDecoupler>();
			wall.AddComponent<MeshDecoupler>();
			backdrop = Sprite("Backdrop", level.transform, shader);
			backdrop.renderer.enabled = false;
			splitter = new GameObject("Splitter").AddComponent<SimpleBatcherSplitter>();
		});

		// What the editor's split does: note the children's places, move them under a batcher that
		// notes their renderers' states and draws them in one mesh, hide their own renderers.
		var children = new[] { wall, backdrop };
		// The children's places are noted before they are moved, so RestoreAll can return them to
		// Level.
		splitter.StoreChildren(children);
		batch = new GameObject("Batch");
		var batcher = batch.AddComponent<SimpleSpriteBatcher>();
		batch.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		batch.AddComponent<MeshRenderer>();
		// The renderer states are taken before the loop below disables them, in the same order as
		// the children: wall true, backdrop false.
		batcher.StoreThese(new List<GameObject>(children), new List<bool> { wall.renderer.enabled, backdrop.renderer.enabled });
		foreach (GameObject child in children)
		{
			child.transform.parent = batch.transform;
			child.renderer.enabled = false;
		}
		batcher.hasCompiled = true;
		splitter.StoreBatchers(new[] { batcher });

		// Restoring destroys the batch object, puts each child back under Level and gives each
		// renderer its noted state, so the backdrop stays hidden.
		splitter.RestoreAll();
		Assert.False(batch);
		Assert.Same(level.transform, wall.transform.parent);
		Assert.Same(level.transform, backdrop.transform.parent);
		Assert.True(wall.renderer.enabled);
		Assert.False(backdrop.renderer.enabled);
	}
}
