// Part of the stand-in for the Unity engine: Component and Behaviour.
using System;

namespace UnityEngine
{
	/// <summary>Something attached to a GameObject. Made only by AddComponent or Instantiate.</summary>
	public partial class Component : Object
	{
		internal GameObject m_go;

		public Component() { m_go = Host.constructingFor; }

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.transform; } }

		/// <summary>Called on an engine component's copy after Instantiate copied its fields shallowly
		/// (references into the copied hierarchy remapped); deep-copy own collections here.</summary>
		internal virtual void AfterClone(Component original) { }

		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_go.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_go.GetComponents(type); }
		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_go.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_go.SendMessage(methodName, value, options); }
	}

	/// <summary>A component that can be switched off. For a MonoBehaviour, disabling sends OnDisable and
	/// stops Update (coroutines go on); enabling sends OnEnable.</summary>
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour b) Host.Refresh(b);
			}
		}
	}
}
