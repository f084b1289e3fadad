/*
 * Remembers a game object's MeshRenderer and a wanted enabled state; Apply writes that state to
 * the renderer.
 */
using UnityEngine;

[System.Serializable]
public class SimpleSpriteBatcherChild {
	public GameObject obj;
	public bool enabled;
	
	[SerializeField]
	private Renderer renderer;
	
	public SimpleSpriteBatcherChild( GameObject o, bool e )
	{
		obj = o;
		renderer = o.GetComponent<MeshRenderer>();
		enabled = e;
	}
	
	public void Apply()
	{
		renderer.enabled = enabled;
	}
}
