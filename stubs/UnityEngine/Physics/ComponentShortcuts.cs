// Part of the stand-in for the Unity engine: the rigidbody and collider shortcuts of Component and GameObject.
using System;

namespace UnityEngine {
	public partial class Component {
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public partial class GameObject {
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}
}
