/*
 * Scrolls the main texture of the renderer's own material copy. Each scroller on the object adds
 * every sibling scroller's speed and initial offset, per axis, onto the vectors it captured in
 * Awake. Update then advances the offset each frame by a tenth of the summed speed per second.
 */
using UnityEngine;

[System.Serializable]
public class GroundTextureScroller : MonoBehaviour {
	[System.Serializable]
	public enum ScrollAxis {
		X, Y
	}
	
	
	// Fields
	[SerializeField]
	private float scrollSpeed = 5;
	public float initialOffset = 0;
	public ScrollAxis axis = ScrollAxis.X;
	
	public Vector2 speedVector;
	public Vector2 offsetVector;
	private Vector2 originalSpeedVector;
	private Vector2 originalOffsetVector;
	
	private Vector2 cachedOffset;
	private Material localMaterial;
	
	
	// Properties
	public float speed { get { return scrollSpeed; } set { scrollSpeed = value; DeriveSpeedVector(); } }
	
	
	// Unity-Methods
	
	public void Awake() {
		localMaterial = renderer.material; // this instantiates the material! No memory leak: OnDestroy handles this case
		cachedOffset = localMaterial.mainTextureOffset;
		originalSpeedVector = speedVector;
		originalOffsetVector = offsetVector;
		DeriveSpeedVector();
	}
	
	// Derive speedVector from the inner workings
	public void DeriveSpeedVector() {
		// Starting from the values captured in Awake stops repeated calls, such as those from the
		// speed setter, from adding the sibling speeds twice.
		speedVector = originalSpeedVector;
		offsetVector = originalOffsetVector;
		
		foreach(GroundTextureScroller scroller in GetComponents<GroundTextureScroller>()) {
			if(scroller.axis == ScrollAxis.X) {
				speedVector.x = speedVector.x + scroller.scrollSpeed;
				offsetVector.x = offsetVector.x + scroller.initialOffset;
			} else {
				speedVector.y = speedVector.y + scroller.scrollSpeed;
				offsetVector.y = offsetVector.y + scroller.initialOffset;
			}
		}
		
		// A zero total offset leaves the material's existing offset in place.
		if(offsetVector != Vector2.zero) {
			cachedOffset = offsetVector;
			localMaterial.mainTextureOffset = cachedOffset;
		}
	}
	
	public void OnDestroy() {
		DestroyImmediate(renderer.material);
	}
	
	public void Update() {
		// Example: a speedVector of (5, 0) moves the offset 0.5 units per second along x.
		cachedOffset += Time.deltaTime * 0.1f * speedVector;
		localMaterial.mainTextureOffset = cachedOffset;
	}
}
