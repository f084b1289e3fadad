// Part of the stand-in for the Unity engine: Resources.Load reading Assets/Resources/<path>.json into ScriptableObjects, or prefabs the host registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>A ScriptableObject type is read from <c>Assets/Resources/&lt;path&gt;.json</c> by serialized
	/// field name (public or [SerializeField], not [NonSerialized]). Enums by name or number; nested
	/// [Serializable] classes, arrays and List&lt;T&gt;; structs (Vector3, Color, Rect…) as objects of their
	/// field names. A string where an asset belongs names it: a GameObject (or a component of it) is the
	/// prefab the host registered; a ScriptableObject is loaded from that path; anything else (clips,
	/// textures, materials, shaders) is a blank placeholder with that name, the same object for the same
	/// name. As in Unity, absent strings, arrays, lists and nested classes come back empty, not null.
	/// A path with no JSON gives the prefab registered under that path (or its last part), else null.
	/// A path gives the same object each time it is loaded.</summary>
	public static class Resources
	{
		const int MaxDepth = 7;
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + "|" + path;
			Object found;
			if (loaded.TryGetValue(key, out found) && found != null) return found;
			found = LoadUncached(path, type);
			if (found != null) loaded[key] = found;
			return found;
		}

		static Object LoadUncached(string path, Type type)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
			if (File.Exists(file) && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
			{
				var asset = ScriptableObject.CreateInstance(type);
				asset.name = Path.GetFileName(path);
				using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
					Fill(asset, doc.RootElement, 0);
				return asset;
			}
			var prefab = Host.FindPrefab(path) ?? Host.FindPrefab(Path.GetFileName(path));
			return FromPrefab(prefab, type);
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		internal static void ResetAll()
		{
			// Assets of the old world are gone: holders of them (a static config cache) see fake null.
			foreach (Object o in loaded.Values) o.destroyed = true;
			loaded.Clear();
			placeholders.Clear();
		}

		static Object FromPrefab(GameObject prefab, Type type)
		{
			if (prefab == null) return null;
			if (type.IsAssignableFrom(typeof(GameObject))) return prefab;
			if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
			return null;
		}

		// Unity serializes public fields and [SerializeField] private ones, base classes included.
		static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			for (; t != null && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && CanSerialize(f.FieldType, true))
						yield return f;
		}

		// Dictionaries, interfaces, delegates, nested collections and the like are left alone, as Unity does.
		static bool CanSerialize(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), false);
			if (t.IsGenericType)
				return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && CanSerialize(t.GetGenericArguments()[0], false);
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
			return !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static void Fill(object target, JsonElement json, int depth)
		{
			var type = target.GetType();
			var fields = new Dictionary<string, FieldInfo>();
			foreach (var f in SerializedFields(type))
				if (!fields.ContainsKey(f.Name)) fields[f.Name] = f;
			if (json.ValueKind == JsonValueKind.Object)
				foreach (var p in json.EnumerateObject())
				{
					FieldInfo f;
					if (fields.TryGetValue(p.Name, out f))
					{
						f.SetValue(target, Read(f.FieldType, p.Value, depth + 1));
						continue;
					}
					// Structs such as Rect, and an asset's name, are set through properties.
					var prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
					if (prop != null && prop.CanWrite && prop.GetIndexParameters().Length == 0)
						prop.SetValue(target, Read(prop.PropertyType, p.Value, depth + 1));
				}
			foreach (var f in fields.Values)
				if (f.GetValue(target) == null) f.SetValue(target, Empty(f.FieldType, depth + 1));
		}

		static object Read(Type t, JsonElement e, int depth)
		{
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : Empty(t, depth);
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (t.IsPrimitive || t == typeof(decimal))
			{
				double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), System.Globalization.CultureInfo.InvariantCulture) : e.GetDouble();
				if (t != typeof(float) && t != typeof(double) && t != typeof(decimal)) d = System.Math.Round(d);
				return Convert.ChangeType(d, t, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(t)) return ReadAsset(t, e, depth);
			if (t.IsArray)
			{
				var items = ReadList(t.GetElementType(), e, depth);
				var array = Array.CreateInstance(t.GetElementType(), items.Count);
				items.CopyTo(array, 0);
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in ReadList(t.GetGenericArguments()[0], e, depth)) list.Add(item);
				return list;
			}
			if (depth > MaxDepth) return t.IsValueType ? Activator.CreateInstance(t) : null;
			var obj = New(t);
			Fill(obj, e, depth);
			return obj;
		}

		static ArrayList ReadList(Type element, JsonElement e, int depth)
		{
			var items = new ArrayList();
			if (e.ValueKind == JsonValueKind.Array)
				foreach (var item in e.EnumerateArray()) items.Add(Read(element, item, depth));
			return items;
		}

		static Object ReadAsset(Type t, JsonElement e, int depth)
		{
			if (e.ValueKind == JsonValueKind.String) return Named(t, e.GetString());
			if (e.ValueKind != JsonValueKind.Object) return null;
			// An object: an inline ScriptableObject, or a placeholder named by "name" with more fields.
			Object asset;
			JsonElement name;
			string n = e.TryGetProperty("name", out name) && name.ValueKind == JsonValueKind.String ? name.GetString() : "";
			if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract)
			{
				asset = ScriptableObject.CreateInstance(t);
				asset.name = n;
			}
			else asset = Named(t, n);
			if (asset != null && !(asset is GameObject) && !(asset is Component)) Fill(asset, e, depth);
			return asset;
		}

		/// <summary>The asset of that type and name: a prefab (or its component), a loaded ScriptableObject,
		/// a shader, or a blank placeholder.</summary>
		static Object Named(Type t, string name)
		{
			if (name == null) return null;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return FromPrefab(Host.FindPrefab(name), t);
			if (t == typeof(Shader)) return Shader.Find(name);
			if (typeof(ScriptableObject).IsAssignableFrom(t) && File.Exists(Path.Combine(Application.dataPath, "Resources", name + ".json")))
				return Load(name, t);
			string key = t.FullName + "|" + name;
			Object o;
			if (placeholders.TryGetValue(key, out o) && o != null) return o;
			o = Blank(t);
			if (o == null) return null;
			o.name = name;
			placeholders[key] = o;
			return o;
		}

		static Object Blank(Type t)
		{
			if (t == typeof(Material)) return new Material(Shader.Find("Diffuse"));
			if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(1, 1);
			if (typeof(ScriptableObject).IsAssignableFrom(t)) return t.IsAbstract ? null : ScriptableObject.CreateInstance(t);
			if (t.IsAbstract) return null;
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return (Object)Activator.CreateInstance(t, true);
			return null;
		}

		/// <summary>What Unity gives for an absent field: "" / empty array / empty list / a fresh nested object.</summary>
		static object Empty(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (typeof(Object).IsAssignableFrom(t) || t.IsValueType || depth > MaxDepth) return null;
			var obj = New(t);
			Fill(obj, default(JsonElement), depth);
			return obj;
		}

		static object New(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
