// Part of the stand-in for the Unity engine: GameObject (components, active state, messages, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset, dontDestroy;
		bool m_active = true;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}
		/// <summary>Made while the host builds a prefab, the object is an asset outside the world.</summary>
		public GameObject(string name)
		{
			m_name = name;
			asset = Host.assetDepth > 0;
			if (!asset) Host.objects.Add(this);
			transform = (Transform)Host.Create(typeof(Transform), this);
			components.Add(transform);
		}

		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t is not null; t = t.m_parent) if (!t.m_go.m_active) return false;
				return true;
			}
		}

		/// <summary>Deactivating sends OnDisable down the hierarchy and stops its coroutines; activating
		/// awakes and enables what is now active.</summary>
		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			if (!asset) Host.RefreshTree(this);
		}

		// ---- components ----

		/// <summary>Adds the component (and the ones its RequireComponent attributes name). On an active
		/// object in the world a behaviour gets Awake and OnEnable at once.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transform;
			if (componentType is null || componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent: can't add " + componentType + " to " + m_name);
				return null;
			}
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t is not null && !t.IsAbstract && GetComponent(t) is null) AddComponent(t);
			Component c = Host.Create(componentType, this);
			components.Add(c);
			if (c is MonoBehaviour b && !asset) Host.Added(b);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Cloner.FindType(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t is not null; t = t.BaseType) if (t.Name == type) return c;
			return null;
		}

		public Component[] GetComponents(Type type) { return Typed(type, Collect(type, false, false)); }
		public T[] GetComponents<T>() { return Generic<T>(Collect(typeof(T), false, false)); }

		/// <summary>Depth first over the object and its descendants; only active objects count.</summary>
		public Component GetComponentInChildren(Type type)
		{
			List<Component> all = Collect(type, true, false);
			return all.Count > 0 ? all[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Typed(type, Collect(type, true, includeInactive)); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Generic<T>(Collect(typeof(T), true, includeInactive)); }

		List<Component> Collect(Type type, bool children, bool includeInactive)
		{
			var found = new List<Component>();
			if (!children || includeInactive || activeInHierarchy) Collect(type, children, includeInactive, found);
			return found;
		}
		void Collect(Type type, bool children, bool includeInactive, List<Component> found)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) found.Add(c);
			if (!children) return;
			foreach (Transform t in transform.children)
				if (includeInactive || t.m_go.m_active) t.m_go.Collect(type, true, includeInactive, found);
		}
		static Component[] Typed(Type type, List<Component> list)
		{
			var a = (Component[])Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), list.Count);
			list.CopyTo(a);
			return a;
		}
		static T[] Generic<T>(List<Component> list)
		{
			var a = new T[list.Count];
			for (int i = 0; i < a.Length; i++) a[i] = (T)(object)list[i];
			return a;
		}

		// ---- messages ----

		/// <summary>Calls the method on every MonoBehaviour of the (active) object, any visibility, with the
		/// value when it takes one parameter.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed) received |= Messages.Send(b, methodName, value, Messages.Any);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- finding ----

		/// <summary>The first active object with that name; a name with '/' is a path ("/root/child" from a root).</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			bool rooted = name.StartsWith("/");
			foreach (GameObject g in Host.objects)
			{
				if (g.destroyed || g.m_name != path[0] || (rooted && g.transform.m_parent is not null)) continue;
				Transform t = g.transform;
				for (int i = 1; i < path.Length && t is not null; i++) t = t.Find(path[i]);
				if (t is not null && t.m_go.activeInHierarchy) return t.m_go;
			}
			return null;
		}
	}
}
