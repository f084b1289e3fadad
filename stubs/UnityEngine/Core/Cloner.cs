// Part of the stand-in for the Unity engine: Instantiate (deep copy of a hierarchy with Unity's
// serialization rules) and the serialized-field defaults Unity gives a new script.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 7;
		enum Kind { Skip, Plain, Text, Ref, Array, List, Class, EngineClass }

		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, Kind> kinds = new Dictionary<Type, Kind>();
		static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> allFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>Copies a GameObject's hierarchy (or the one holding a component, returning the copy's
		/// matching component); other objects are copied field by field. The copy goes to the world
		/// (unless a prefab is being built) and is awakened.</summary>
		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_go;
			if (src is null)
			{
				// Shallow: every field, serialized or not, is copied as it stands, so lists and
				// class instances are shared with the original; Unity builds a new object and
				// copies only its serialized data into it.
				var o = (Object)memberwise.Invoke(original, null);
				o.m_id = Object.NextId();
				o.m_name = original.m_name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var originals = new List<Component>();
			GameObject root = CopyTree(src, map, originals);
			root.m_name = src.m_name + "(Clone)";
			Transform t = root.transform;
			t.lp = placed ? position : src.transform.position;
			t.lr = placed ? rotation : src.transform.rotation;
			t.ls = src.transform.ls;
			foreach (Component c in originals) CopyFields(c, (Component)map[c], map);
			if (!root.asset)
			{
				foreach (Component c in originals) if (map[c] is MonoBehaviour b) Host.Added(b);
			}
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<Component> originals)
		{
			var g = new GameObject(src.m_name) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
			if (!src.activeSelf) g.SetActive(false);
			map[src] = g;
			foreach (Component c in src.components)
			{
				if (c.destroyed) continue;
				if (c is Transform ct)
				{
					map[c] = g.transform;
					g.transform.lp = ct.lp; g.transform.lr = ct.lr; g.transform.ls = ct.ls;
					continue;
				}
				Component copy = Host.Create(c.GetType(), g);
				g.components.Add(copy);
				map[c] = copy;
				originals.Add(c);
			}
			foreach (Transform child in src.transform.children)
			{
				if (child.destroyed) continue;
				Transform ct = CopyTree(child.m_go, map, originals).transform;
				ct.m_parent = g.transform;
				g.transform.children.Add(ct);
			}
			return g;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			return v is Object o && map.TryGetValue(o, out Object n) ? n : v;
		}

		/// <summary>Engine components: every field shallowly (remapped), then AfterClone. Scripts: the
		/// enabled flag and the serialized fields.</summary>
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Type type = src.GetType();
			if (type.Assembly == engine)
			{
				for (Type k = type; k != typeof(Component); k = k.BaseType)
					foreach (FieldInfo f in AllFields(k)) f.SetValue(dst, Remap(f.GetValue(src), map));
				dst.AfterClone(src);
				return;
			}
			if (src is Behaviour b) ((Behaviour)dst).m_enabled = b.m_enabled;
			CopyObject(src, dst, type, map, 0);
		}

		static FieldInfo[] AllFields(Type k)
		{
			if (!allFields.TryGetValue(k, out FieldInfo[] f)) allFields[k] = f = k.GetFields(Declared);
			return f;
		}

		static void CopyObject(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Serialized(type))
			{
				object v = Copy(f.GetValue(src), f.FieldType, map, depth);
				if (v is not null || KindOf(f.FieldType) == Kind.Ref) f.SetValue(dst, v);
			}
		}

		/// <summary>The copy of a serialized value; null for a null collection or class (the target keeps its default).</summary>
		static object Copy(object v, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (v is null) return null;
			switch (KindOf(type))
			{
				case Kind.Plain: case Kind.Text: return v;
				case Kind.Ref: return Remap(v, map);
				case Kind.EngineClass: return memberwise.Invoke(v, null);
				case Kind.Array:
				{
					var a = (Array)v;
					Type e = type.GetElementType();
					Array copy = Array.CreateInstance(e, a.Length);
					for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), e, map, depth), i);
					return copy;
				}
				case Kind.List:
				{
					Type e = type.GetGenericArguments()[0];
					var copy = (IList)Activator.CreateInstance(type);
					foreach (object x in (IList)v) copy.Add(Copy(x, e, map, depth));
					return copy;
				}
				case Kind.Class:
				{
					if (depth >= MaxDepth) return null;
					// The copy keeps the value's own serializable class, while Unity's serializer
					// without [SerializeReference] builds the field's declared type and drops any
					// subclass.
					Type t = KindOf(v.GetType()) == Kind.Class ? v.GetType() : type;
					object copy = New(t);
					if (copy is not null) CopyObject(v, copy, t, map, depth + 1);
					return copy;
				}
			}
			return null;
		}

		/// <summary>As Unity's serializer does for a new script: null strings become "", null arrays and
		/// lists empty, null [Serializable] class fields new instances (to a depth of 7).</summary>
		internal static void Normalize(object o, Type type, int depth)
		{
			foreach (FieldInfo f in Serialized(type))
			{
				Kind k = KindOf(f.FieldType);
				object v = f.GetValue(o);
				if (v is null)
				{
					if (k == Kind.Text) v = "";
					else if (k == Kind.Array) v = Array.CreateInstance(f.FieldType.GetElementType(), 0);
					else if (k == Kind.List) v = Activator.CreateInstance(f.FieldType);
					else if (k == Kind.Class && depth < MaxDepth) v = New(f.FieldType);
					if (v is null) continue;
					f.SetValue(o, v);
				}
				if (k == Kind.Class && depth < MaxDepth) Normalize(v, v.GetType(), depth + 1);
			}
		}

		static object New(Type t)
		{
			try { return t.GetConstructor(Declared, null, Type.EmptyTypes, null) is not null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t); }
			catch (Exception) { return null; }
		}

		/// <summary>Fields Unity serializes: public or [SerializeField], not static, readonly, const or
		/// [NonSerialized], of a serializable type; declared below the engine's classes.</summary>
		static FieldInfo[] Serialized(Type type)
		{
			if (serialized.TryGetValue(type, out FieldInfo[] found)) return found;
			var list = new List<FieldInfo>();
			for (Type k = type; k is not null && k.Assembly != engine && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(Declared))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && KindOf(f.FieldType) != Kind.Skip)
						list.Add(f);
			return serialized[type] = list.ToArray();
		}

		static Kind KindOf(Type t)
		{
			if (kinds.TryGetValue(t, out Kind k)) return k;
			kinds[t] = Kind.Skip;   // guards recursion
			return kinds[t] = Classify(t);
		}

		static Kind Classify(Type t)
		{
			if (t == typeof(string)) return Kind.Text;
			if (t.IsPrimitive || t.IsEnum) return Kind.Plain;
			if (typeof(Object).IsAssignableFrom(t)) return Kind.Ref;
			// Every non-generic struct, marked [Serializable] or not, counts as plain and is
			// copied whole, so a DateTime field is copied too; Unity's serializer skips such
			// fields.
			if (t.IsValueType) return t.IsGenericType ? Kind.Skip : Kind.Plain;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType()) ? Kind.Array : Kind.Skip;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]) ? Kind.List : Kind.Skip;
			if (t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return Kind.Skip;
			if (t.Assembly == engine) return Kind.EngineClass;
			if (!t.IsDefined(typeof(SerializableAttribute), false) || typeof(IEnumerable).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return Kind.Skip;
			return Kind.Class;
		}

		static bool IsElement(Type t)
		{
			Kind k = KindOf(t);
			return k != Kind.Skip && k != Kind.Array && k != Kind.List;
		}

		/// <summary>A component or ScriptableObject type by class name, from any loaded assembly.</summary>
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t is not null && typeof(Object).IsAssignableFrom(t)) { found = t; break; }
			}
			if (found is null) Debug.LogError("Can't find the class named '" + name + "'");
			return types[name] = found;
		}
	}
}
