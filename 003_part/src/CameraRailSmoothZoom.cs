/*
 * A camera rail that clamps the point to its box and sets its depth from where zoomPosition lies
 * between the camera area's bottom and top edges.
 */
using UnityEngine;

[System.Serializable]
public class CameraRailSmoothZoom : CameraRail {
	public float zoomPosition;
	public float endDepth = 45;
	public float startDepth = 25;
	
	float top;
	float bottom;
	
	public override void Initialize(){
		base.Initialize();
		
		Transform t = cameraArea.transform;
		Vector3 scale = t.localScale;
		Vector3 position=t.localPosition;
		// The edges are the area's local y position plus its scaled box center, plus or minus half
		// its scaled height.
		float halfScreen = scale.y * box.size.y * 0.5f;
		float center = position.y+scale.y * box.center.y;
		
		top = center+halfScreen;
		bottom = center-halfScreen;
	}
	
	public override Vector3 CalculatePoint (Vector3 target) {
		Vector3 point = box.ClosestPointOnBounds(target);
		
		float percentage = Mathf.InverseLerp(bottom, top, zoomPosition);
		// InverseLerp clamps, so a zoomPosition halfway between the edges gives depth 35 (z -35),
		// and values outside them give 25 or 45.
		point.z = -Mathf.Lerp(startDepth,endDepth,percentage);
		return point;
	}
}
