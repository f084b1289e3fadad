using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A quad of unit size in local space, cut into tiles by its scale: scaled to 3 x 1 it holds three
/// tiles of one unit each. Every tile has its own six vertices (two triangles), so the triangles
/// are just 0 to 6 * tiles - 1, as Autotile.IndexGenerator yields them. A tile shows one piece of
/// a 3 x 3 tileset (corners, edges, centre; see AutotileBaseCorner); a material may hold several
/// such tilesets side by side, one per animation frame. Meshes are shared between autotiles of the
/// same layout unless bypass_cache is set, which gives the object a mesh of its own to rewrite.
/// </summary>
[Serializable]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class AutotileBase : MonoBehaviour {
	[NonSerialized]
	private static Dictionary<string, Mesh> meshCache = new Dictionary<string, Mesh>();

	public SqueezeMode squeezeMode;
	public AutotileBaseCorner useCorner;
	public bool bypass_cache;

	protected MeshFilter meshFilter;

	private bool built;
	private Vector3 appliedScale;
	// Layout of the last build: tiles across and up, and the length in tiles each way.
	private int tilesX, tilesY;
	private float lengthX, lengthY;

	/// <summary>
	/// The frame shown and the number of frames side by side in the material; one still frame
	/// here.
	/// </summary>
	protected virtual int frame { get { return 0; } }
	protected virtual int frameCount { get { return 1; } }

	public virtual void Awake() {
		meshFilter = GetComponent<MeshFilter>();
	}

	public virtual void Start() {
		Refresh();
	}

	/// <summary>
	/// Follows the scale, in the editor as in play.
	/// </summary>
	public virtual void Update() {
		Refresh();
	}

	/// <summary>
	/// Builds the mesh anew, whatever it was built for before.
	/// </summary>
	public virtual void Reset() {
		built = false;
		Refresh();
	}

	/// <summary>
	/// Builds the mesh when the scale changed since the last build; otherwise does nothing.
	/// </summary>
	public void Refresh() {
		Vector3 scale = transform.localScale;
		if (built && scale == appliedScale)
			return;
		built = true;
		appliedScale = scale;
		lengthX = Mathf.Abs(scale.x);
		lengthY = Mathf.Abs(scale.y);
		tilesX = TileCount(lengthX);
		tilesY = TileCount(lengthY);
		Build();
	}

	private int TileCount(float length) {
		if (squeezeMode == SqueezeMode.Stretch)
			return Mathf.Max(1, Mathf.RoundToInt(length));
		// Cut: a started tile counts, with a little slack so 3.0001 stays three.
		return Mathf.Max(1, Mathf.CeilToInt(length - 0.001f));
	}

	/// <summary>
	/// Puts the mesh for the current layout and frame on the filter: from the cache, or built.
	/// </summary>
	protected void Build() {
		if (!meshFilter)
			meshFilter = GetComponent<MeshFilter>();
		string key = null;
		if (!bypass_cache) {
			key = squeezeMode + "|" + useCorner + "|" + tilesX + "x" + tilesY + "|" +
				(squeezeMode == SqueezeMode.Cut ? lengthX.ToString("0.###") + "x" + lengthY.ToString("0.###") : "") +
				"|" + frame + "/" + frameCount;
			Mesh cached;
			if (meshCache.TryGetValue(key, out cached) && cached) {
				meshFilter.sharedMesh = cached;
				return;
			}
		}
		var locals = new Autotile.Locals { tiles = tilesX * tilesY };
		var vertices = new Vector3[6 * locals.tiles];
		for (int iy = 0; iy < tilesY; iy++) {
			for (int ix = 0; ix < tilesX; ix++) {
				float x0 = Edge(ix, tilesX, lengthX), x1 = Edge(ix + 1, tilesX, lengthX);
				float y0 = Edge(iy, tilesY, lengthY), y1 = Edge(iy + 1, tilesY, lengthY);
				int v = 6 * (iy * tilesX + ix);
				// Clockwise seen from the camera: bottom-left, top-left, top-right, then
				// top-right, bottom-right, bottom-left.
				vertices[v] = new Vector3(x0, y0, 0);
				vertices[v + 1] = new Vector3(x0, y1, 0);
				vertices[v + 2] = new Vector3(x1, y1, 0);
				vertices[v + 3] = new Vector3(x1, y1, 0);
				vertices[v + 4] = new Vector3(x1, y0, 0);
				vertices[v + 5] = new Vector3(x0, y0, 0);
			}
		}
		Mesh mesh = bypass_cache ? meshFilter.mesh : new Mesh();
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = UVs();
		mesh.triangles = (int[])Boo.Lang.Builtins.array(typeof(int), new Autotile.IndexGenerator(locals));
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		if (!bypass_cache) {
			meshCache[key] = mesh;
			meshFilter.sharedMesh = mesh;
		}
	}

	/// <summary>
	/// Writes the current frame's UVs into the object's own mesh; a shared mesh is swapped for the
	/// cached one of that frame instead.
	/// </summary>
	protected void WriteUVs() {
		if (!built)
			Refresh();
		else if (bypass_cache)
			meshFilter.mesh.uv = UVs();
		else
			Build();
	}

	/// <summary>
	/// Local coordinate of the edge before tile i: Stretch spreads the tiles evenly over the unit
	/// quad, Cut gives each one unit of the length and ends the last at the quad's edge.
	/// </summary>
	private float Edge(int i, int tiles, float length) {
		if (squeezeMode == SqueezeMode.Stretch || length <= 0f)
			return -0.5f + (float)i / tiles;
		return -0.5f + Mathf.Min(i, length) / length;
	}

	private Vector2[] UVs() {
		var uv = new Vector2[6 * tilesX * tilesY];
		float frames = frameCount;
		for (int iy = 0; iy < tilesY; iy++) {
			for (int ix = 0; ix < tilesX; ix++) {
				// A cut tile shows as much of its piece as it is long.
				float du = 1f, dv = 1f;
				if (squeezeMode == SqueezeMode.Cut) {
					du = Mathf.Clamp01(lengthX - ix);
					dv = Mathf.Clamp01(lengthY - iy);
				}
				float u0 = (frame * 3 + Piece(ix, tilesX)) / (3f * frames);
				float u1 = u0 + du / (3f * frames);
				float v0 = Piece(iy, tilesY) / 3f;
				float v1 = v0 + dv / 3f;
				int v = 6 * (iy * tilesX + ix);
				uv[v] = new Vector2(u0, v0);
				uv[v + 1] = new Vector2(u0, v1);
				uv[v + 2] = new Vector2(u1, v1);
				uv[v + 3] = new Vector2(u1, v1);
				uv[v + 4] = new Vector2(u1, v0);
				uv[v + 5] = new Vector2(u0, v0);
			}
		}
		return uv;
	}

	/// <summary>
	/// Column (or row) of the tileset piece: 0 at the start, 2 at the end, 1 between and for a
	/// single tile; always 1 with OpenSquare.
	/// </summary>
	private int Piece(int i, int tiles) {
		if (useCorner == AutotileBaseCorner.OpenSquare || tiles == 1)
			return 1;
		if (i == 0)
			return 0;
		return i == tiles - 1 ? 2 : 1;
	}
}
