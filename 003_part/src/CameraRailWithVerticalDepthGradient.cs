/*
 * A camera rail that clamps the point to its box and sets its depth from the target's y, measured
 * between the camera area's bottom and top edges.
 */
using UnityEngine;

[System.Serializable]
public class CameraRailWithVerticalDepthGradient : CameraRail {
	public float topDepth = 45;
	public float bottomDepth = 25;
	
	float top;
	float bottom;
	
	public override void Initialize(){
		base.Initialize();
		
		Transform t = cameraArea.transform;
		Vector3 scale = t.localScale;
		Vector3 position=t.localPosition;
		float halfScreen = scale.y * box.size.y * 0.5f;
		float center = position.y+scale.y * box.center.y;
		
		top = center+halfScreen;
		bottom = center-halfScreen;
	}
	
	public override Vector3 CalculatePoint (Vector3 target) {
		Vector3 point = box.ClosestPointOnBounds(target);
		
		// The target is put into this transform's local space, while the edges come from the
		// area's local position.
		Vector3 position = transform.InverseTransformPoint(target);
		
		// A target at the bottom edge gives z -25, and one at the top gives z -45. Positions
		// beyond the edges clamp to these.
		float percentage = Mathf.InverseLerp(bottom,top,position.y);
		point.z = -Mathf.Lerp(bottomDepth,topDepth,percentage);
		return point;
	}
}
