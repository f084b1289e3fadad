// Part of the stand-in for the Unity engine: materials (colours, floats, vectors and textures by property name) and shaders.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>"_Color" is <c>color</c> and "_MainTex" is <c>mainTexture</c> (with its scale and offset).
	/// A colour never set reads as white, a float as 0, a texture as null.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
		int _renderQueue = -1;

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			_renderQueue = source._renderQueue;
			foreach (var p in source._colors) _colors[p.Key] = p.Value;
			foreach (var p in source._floats) _floats[p.Key] = p.Value;
			foreach (var p in source._vectors) _vectors[p.Key] = p.Value;
			foreach (var p in source._textures) _textures[p.Key] = p.Value;
			foreach (var p in source._scales) _scales[p.Key] = p.Value;
			foreach (var p in source._offsets) _offsets[p.Key] = p.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		/// <summary>The shader's queue (Geometry, 2000) unless set on the material.</summary>
		public int renderQueue
		{
			get { return _renderQueue >= 0 ? _renderQueue : (shader != null ? shader.renderQueue : 2000); }
			set { _renderQueue = value; }
		}

		public void SetColor(string propertyName, Color color) { _colors[propertyName] = color; }
		public Color GetColor(string propertyName)
		{
			Color c;
			return _colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }
		public float GetFloat(string propertyName)
		{
			float f;
			return _floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetTexture(string propertyName, Texture texture) { _textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return _textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTextureScale(string propertyName, Vector2 scale) { _scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return _scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { _offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return _offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}
	}

	/// <summary>A shader is only a name; <c>Find</c> gives the same object for the same name.</summary>
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public Shader() { }

		/// <summary>
		/// Every shader reports 2000 in this stub, whatever its name, whereas Unity's
		/// Shader.renderQueue comes from the shader's own render queue.
		/// </summary>
		public int renderQueue { get { return 2000; } }

		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			// Any name, even one that no shader has, gets a new shader with that name here,
			// whereas Unity's Shader.Find returns null when no shader of that name is found.
			if (!found.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				found[name] = s;
			}
			return s;
		}

		internal static void ResetAll() { found.Clear(); }
	}
}
