/*
 * Moves karts around a stadium-shaped loop whose straight sides are the object's world height long
 * and whose half circles span its width. FixedUpdate advances the shared offset pathPast and wraps
 * it into one loop length. UpdateKarts then spaces active karts evenly by array index and moves
 * each to Coord; outside play mode it sets their positions directly.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class Elevator : MonoBehaviour {
	
	public Rigidbody[] karts;
	public float speed;
	public float pathPast;
	
	Vector3 appliedScale;
	float sideLength;
	float halfCircleLength;
	float _pathLength;
	
	[NonSerialized]
	static readonly Vector3 downRightCoord = new Vector3(0.5f, -0.5f);
	[NonSerialized]
	static readonly Vector3 upRightCoord = new Vector3(0.5f, 0.5f);
	[NonSerialized]
	static readonly Vector3 upLeftCoord = new Vector3(-0.5f, 0.5f);
	[NonSerialized]
	static readonly Vector3 downLeftCoord = new Vector3(-0.5f, -0.5f);
	[NonSerialized]
	static readonly Vector3 upCenterCoord = new Vector3(0, 0.5f);
	[NonSerialized]
	static readonly Vector3 downCenterCoord = new Vector3(0, -0.5f);
	
	public Elevator() {
		karts = new Rigidbody[0];
		speed = 1.0F;
	}
	
	float pathLength {
		get {
			if (_pathLength == 0) UpdatePathLength();
			return _pathLength;
		}
	}
	
	public void UpdatePathLength() {
		sideLength = transform.lossyScale.y;
		var circleLength = transform.lossyScale.x * Mathf.PI;
		halfCircleLength = circleLength * 0.5F;
		_pathLength = 2 * sideLength + circleLength;
	}
	
	/// <summary>
	/// Maps loop fraction t plus pathPast to a local point, with d shifting it sideways. Side 4 and
	/// width 2 give arcs of about 3.14 and a length near 14.28; position 5 lies on the top arc and
	/// becomes about 0.33.
	/// </summary>
	public Vector3 Coord(float t, float d) {
		var position = (t * pathLength + pathPast) % pathLength;
		var rightEnd = sideLength;
		var topEnd = rightEnd + halfCircleLength;
		var leftEnd = topEnd + sideLength;
		var bottomEnd = leftEnd + halfCircleLength;
		
		if (position < rightEnd) return rightSideCoord(Mathf.Lerp(0, 0.25F, Mathf.InverseLerp(0, rightEnd, position)), d);
		if (position < topEnd) return topSideCoord(Mathf.Lerp(0.25F, 0.5F, Mathf.InverseLerp(rightEnd, topEnd, position)), d);
		if (position < leftEnd) return leftSideCoord(Mathf.Lerp(0.5F, 0.75F, Mathf.InverseLerp(topEnd, leftEnd, position)), d);
		return bottomSideCoord(Mathf.Lerp(0.75F, 1.0F, Mathf.InverseLerp(leftEnd, bottomEnd, position)), d);
	}
	
	public Vector3 rightSideCoord(float t, float d) {
		d /= transform.localScale.x;
		return Vector3.Lerp(downRightCoord, upRightCoord, t * 4.0F) + new Vector3(d, 0);
	}
	
	public Vector3 topSideCoord(float t, float d) {
		d /= transform.localScale.x;
		// At 720 degrees per unit of t, the quarter from 0.25 to 0.5 sweeps a half turn; scaling y
		// by the x/y scale ratio keeps the arc round once the transform stretches it.
		var rotation = Quaternion.Euler(0, 0, 720.0F * (t - 0.25F));
		var offset = rotation * new Vector3(0.5F + d, 0);
		offset.Scale(new Vector3(1.0F, transform.localScale.x / transform.localScale.y, 1.0F));
		return upCenterCoord + offset;
	}
	
	public Vector3 leftSideCoord(float t, float d) {
		d /= transform.localScale.x;
		return Vector3.Lerp(upLeftCoord, downLeftCoord, (t - 0.5F) * 4.0F) - new Vector3(d, 0);
	}
	
	public Vector3 bottomSideCoord(float t, float d) {
		d /= transform.localScale.x;
		var rotation = Quaternion.Euler(0, 0, 720.0F * (t - 0.75F));
		var offset = rotation * new Vector3(-(0.5F + d), 0);
		offset.Scale(new Vector3(1.0F, transform.localScale.x / transform.localScale.y, 1.0F));
		return downCenterCoord + offset;
	}
	
	public void FixedUpdate() {
		pathPast += speed / 100.0F;
		// C# % keeps a negative sign, so negative speed instead adds whole lengths: length 10 and
		// pathPast -3 give 7.
		if (speed < 0) pathPast += pathLength * Mathf.Ceil(pathPast / -pathLength);
		else pathPast %= pathLength;
		UpdateKarts();
	}
	
	public void UpdateKarts() {
		var index = 0;
		foreach (var kart in karts) {
			if (kart.gameObject.activeSelf) {
				var localPosition = Coord((float)index / karts.Length, 0);
				var worldPosition = transform.TransformPoint(localPosition);
				if (Application.isPlaying) kart.MovePosition(worldPosition);
				else kart.transform.position = worldPosition;
			}
			index++;
		}
	}
	
	public void Update() {
	}
	
	public void OnDrawGizmos() {
	}
}
