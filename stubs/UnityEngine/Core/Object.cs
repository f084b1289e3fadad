// Part of the stand-in for the Unity engine: the base of every engine object (identity, fake null, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An engine object. Once destroyed it compares equal to null and tests false, like Unity's.</summary>
	public partial class Object
	{
		static int lastId;
		internal int m_id = NextId();
		internal string m_name = "";
		internal bool destroyed, dying;

		public HideFlags hideFlags { get; set; }

		/// <summary>A component's name is its GameObject's.</summary>
		public string name
		{
			get { var c = this as Component; return c is not null && c.m_go is not null ? c.m_go.m_name : m_name; }
			set { var c = this as Component; if (c is not null && c.m_go is not null) c.m_go.m_name = value; else m_name = value; }
		}
		internal static int NextId() { return ++lastId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object other) { return other is null ? destroyed : ReferenceEquals(this, other); }

		public static implicit operator bool(Object exists) { return exists is not null && !exists.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			if (x is null) return y is null || y.destroyed;
			if (y is null) return x.destroyed;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, false, default, default); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, true, position, rotation); }

		/// <summary>Removes the object at the end of the frame (after <paramref name="t"/> seconds of scaled time if given).</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed) return;
			if (t > 0f) Host.timedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.t + t));
			else Host.pendingDestroys.Add(obj);
		}
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

		/// <summary>The object's root survives non-additive level loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.m_go;
			if (g is not null) g.dontDestroy = true;
		}

		/// <summary>Components and GameObjects of active objects in the world (no assets, nothing destroyed).</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			bool objects = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject g in Host.objects)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (objects) found.Add(g);
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			var a = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			found.CopyTo(a);
			return a;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
	}

	/// <summary>A data object outside the world (configs, registers).</summary>
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			Cloner.Normalize(o, type, 0);
			Messages.Send(o, "Awake", null, Messages.Zero);
			Messages.Send(o, "OnEnable", null, Messages.Zero);
			return o;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
