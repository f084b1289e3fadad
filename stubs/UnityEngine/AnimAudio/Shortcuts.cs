// Part of the stand-in for the Unity engine: the animation and audio shortcut properties of Component and GameObject.
namespace UnityEngine
{
	public partial class Component
	{
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}

	public partial class GameObject
	{
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}
}
