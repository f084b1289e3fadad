// Part of the stand-in for the Unity engine: renderers, mesh filters and meshes, kept as plain data (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A renderer holds its materials. Reading <c>material</c>/<c>materials</c> gives the
	/// renderer its own copies on first access (Unity semantics); <c>sharedMaterial(s)</c> is what was assigned.</summary>
	public class Renderer : Component
	{
		Material[] _materials = new Material[0];
		bool[] _owned = new bool[0];
		bool _enabled = true;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { SetFirst(value); }
		}

		public Material material
		{
			get { return _materials.Length > 0 ? Own(0) : null; }
			set { SetFirst(value); }
		}

		public Material[] materials
		{
			get
			{
				var result = new Material[_materials.Length];
				for (int i = 0; i < result.Length; i++) result[i] = Own(i);
				return result;
			}
			set { SetAll(value); }
		}

		Material Own(int i)
		{
			var m = _materials[i];
			if (m == null || _owned[i]) return m;
			var copy = new Material(m);
			copy.name = m.name + " (Instance)";
			_materials[i] = copy;
			_owned[i] = true;
			return copy;
		}

		void SetFirst(Material m)
		{
			if (_materials.Length == 0) { _materials = new Material[1]; _owned = new bool[1]; }
			_materials[0] = m;
			_owned[0] = false;
		}

		void SetAll(Material[] ms)
		{
			_materials = ms == null ? new Material[0] : (Material[])ms.Clone();
			_owned = new bool[_materials.Length];
		}

		internal override void AfterClone(Component original)
		{
			base.AfterClone(original);
			// The copy shares the original's materials until it asks for its own.
			_materials = (Material[])_materials.Clone();
			_owned = new bool[_materials.Length];
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
	}

	/// <summary>Like Renderer.material, <c>mesh</c> gives the filter its own copy on first access.</summary>
	public class MeshFilter : Component
	{
		Mesh _mesh;
		bool _owned;

		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; _owned = false; } }

		public Mesh mesh
		{
			get
			{
				if (_mesh == null) { _mesh = new Mesh(); _owned = true; }
				else if (!_owned) { _mesh = new Mesh(_mesh); _owned = true; }
				return _mesh;
			}
			set { _mesh = value; _owned = false; }
		}

		internal override void AfterClone(Component original)
		{
			base.AfterClone(original);
			_owned = false;
		}
	}

	/// <summary>Mesh arrays; the getters return copies, as Unity's do.</summary>
	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		Vector3[] _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Color[] _colors = new Color[0];
		int[] _triangles = new int[0];

		public Mesh() { }

		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			_vertices = source.vertices; _normals = source.normals; _uv = source.uv;
			_colors = source.colors; _triangles = source.triangles;
			bounds = source.bounds;
		}

		public Bounds bounds { get; set; }

		public int vertexCount { get { return _vertices.Length; } }
		public Vector3[] vertices { get { return Copy(_vertices); } set { _vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(_normals); } set { _normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(_uv); } set { _uv = Copy(value); } }
		public Color[] colors { get { return Copy(_colors); } set { _colors = Copy(value); } }
		public int[] triangles { get { return Copy(_triangles); } set { _triangles = Copy(value); } }

		public void Clear()
		{
			_vertices = new Vector3[0]; _normals = new Vector3[0]; _uv = new Vector2[0];
			_colors = new Color[0]; _triangles = new int[0];
		}

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			var b = new Bounds(_vertices[0], Vector3.zero);
			for (int i = 1; i < _vertices.Length; i++) b.Encapsulate(_vertices[i]);
			bounds = b;
		}

		/// <summary>Each vertex gets the normalised sum of the normals of the triangles using it.</summary>
		public void RecalculateNormals()
		{
			var n = new Vector3[_vertices.Length];
			for (int t = 0; t + 2 < _triangles.Length; t += 3)
			{
				int a = _triangles[t], b = _triangles[t + 1], c = _triangles[t + 2];
				if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
				var face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			_normals = n;
		}

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
	}
}
