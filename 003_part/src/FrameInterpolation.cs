/*
 * Turns a sprite animation into evenly timed samples of each frame's trimmed sprite size and
 * center offset. The constructor builds per-frame key values from atlas trim rects, and Sampled
 * expands them into timed nodes with tangents and interpolates them at each sampleTime step. Both
 * sample lists are kept with enumerators, and callers step with MoveNext and read GetPosition and
 * GetSize. The interpolation fields are read only inside the constructor, so changing them later
 * leaves the samples unchanged.
 */
using System;
using System.Linq;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class FrameInterpolation
{
	/// <summary>
	/// Frames longer than this many seconds get several key nodes spread over them, so the value
	/// holds through the frame instead of drifting toward the next one.
	/// </summary>
	public double longFrame = 80/1000.0;
	public Interpolation positionInterpolation = Interpolation.Linear;
	public Interpolation sizeInterpolation = Interpolation.Linear;
	public float sampleTime;
	private List<Vector2> sampledPositions;
	private List<Vector2> sampledSizes;
	private System.Collections.IEnumerator positionEnumerator;
	private System.Collections.IEnumerator sizeEnumerator;
	
	public FrameInterpolation(exSpriteAnimState animation, float sampleLength, Vector2 scale, Vector2 offset)
	{
		sampleTime = sampleLength;
		List<float> frameTimes = new List<float>(animation.frameTimes);
		List<exSpriteAnimClip.FrameInfo> frameInfos = new List<exSpriteAnimClip.FrameInfo>(animation.clip.frameInfos);
		List<Vector2> frameSizes = new List<Vector2>(frameInfos.Select( fi => {
			var rect = fi.atlas.elements[fi.index].trimRect;
			return Vector2.Scale(scale, new Vector2(rect.width, rect.height));
		}));
		List<Vector2> framePositions = new List<Vector2>(frameInfos.Select( fi => {
			var element = fi.atlas.elements[fi.index];
			var rect = element.trimRect;
			// Trim-rect center with y flipped, measured from the untrimmed sprite's center: a
			// 100x100 sprite trimmed to x 10..30, y 0..20 gives (20, 90) minus (50, 50) = (-30,
			// 40) before scale and offset.
			var trimPos = new Vector2((rect.xMin + rect.xMax) / 2, element.originalHeight - (rect.yMin + rect.yMax) / 2);
			var center = new Vector2(element.originalWidth, element.originalHeight) * 0.5f;
			var trimOffset = trimPos - center;
			return offset + Vector2.Scale(scale, trimOffset);
		} ) );
		List<float> frameLengths = new List<float>(frameInfos.Select( fi => fi.length ) );
		sampledPositions = Sampled(frameTimes, frameLengths, framePositions, InterpolationMethod(positionInterpolation));
		sampledSizes = Sampled(frameTimes, frameLengths, frameSizes, InterpolationMethod(sizeInterpolation));
		positionEnumerator = sampledPositions.GetEnumerator();
		sizeEnumerator = sampledSizes.GetEnumerator();
	}
	
	/// <summary>
	/// Both lists come from the same frame times, so they hold equally many samples and step
	/// together; call this before the first GetPosition or GetSize.
	/// </summary>
	public bool MoveNext()
	{
		bool hasMore = positionEnumerator.MoveNext();
		if(hasMore) {
			hasMore = sizeEnumerator.MoveNext();
		}
		return hasMore;
	}
	
	public Vector2 GetPosition()
	{
		return (Vector2) positionEnumerator.Current;
	}
	
	public Vector2 GetSize()
	{
		return (Vector2) sizeEnumerator.Current;
	}
	
	private Vector2 InterpolateLinear(Node a, Node b, float t)
	{
		return (1 - t) * a.value + t * b.value;
	}
	
	private Vector2 InterpolateHermite(Node a, Node b, float t)
	{
		// Cubic Hermite basis on t in 0..1: t = 0 yields a.value and t = 1 yields b.value, with
		// the tangents shaping the curve between.
		return (2 * (float)Math.Pow(t, 3) - 3 * (float)Math.Pow(t, 2) + 1) * a.value
			+ ((float)Math.Pow(t, 3) - 2 * (float)Math.Pow(t, 2) + t) * a.tangent
			+ (-2 * (float)Math.Pow(t, 3) + 3 * (float)Math.Pow(t, 2)) * b.value
			+ ((float)Math.Pow(t, 3) - (float)Math.Pow(t, 2)) * b.tangent;
	}
	
	private Func<Node, Node, float,Vector2> InterpolationMethod(Interpolation i)
	{
		switch(i) {
		case(Interpolation.Linear):
			return InterpolateLinear;
		case(Interpolation.Hermite):
			return InterpolateHermite;
		}
		return null;
	}
	
	private List<Vector2> Sampled(List<float> frameTimes, List<float> frameLengths, List<Vector2> frameValues, Func<Node, Node, float, Vector2> interpolate)
	{
		var animationTimes = new List<RawNode>();
		animationTimes.Push(new RawNode() { time = 0, value = frameValues[0] });
		foreach(object[] zipped in Builtins.zip(frameTimes, frameLengths, frameValues)) {
			float atime = (float) zipped[0];
			float alength = (float) zipped[1];
			var avalues = (Vector2) zipped[2];
			// frameTimes hold frame end times; a short frame gets one node at its midpoint, so end
			// 0.3 and length 0.05 give a node at 0.275.
			if(alength <= longFrame) {
				animationTimes.Push(new RawNode() { time = atime - alength / 2, value = avalues });
			} else {
				// Example: length 0.2 with longFrame 0.08 gives ceil(2.5) - 1 = 2 nodes, at one
				// and two thirds of the frame.
				var longframes = Mathf.Ceil((float) (alength / longFrame)) - 1;
				for(int k = 0; k < longframes; k++) {
					float longstart = atime - alength + alength * (k + 1) / (longframes + 1);
					animationTimes.Push(new RawNode() { time = longstart, value = avalues });
				}
			}
		}
		// Index -1 takes the last element of the Boo list.
		animationTimes.Push(new RawNode() { time = frameTimes[-1], value = frameValues[-1] });
		var raws = animationTimes.ToArray();
		var nodes = new List<Node>();
		// End tangents are one-sided slopes; interior tangents average the slopes to the two
		// neighbouring nodes.
		nodes.Push(new Node() { time = 0, value = raws[0].value, tangent = (raws[1].value - raws[0].value) / (raws[1].time - raws[0].time) });
		for(int i = 1; i != raws.Length - 1; i++) {
			nodes.Push(new Node() {
				time = raws[i].time,
				value = raws[i].value,
				tangent = 0.5f * (raws[i].value - raws[i - 1].value) / (raws[i].time - raws[i - 1].time)
					+ 0.5f * (raws[i + 1].value - raws[i].value) / (raws[i + 1].time - raws[i].time)
			});
		}
		nodes.Push(new Node() { time = frameTimes[-1], value = frameValues[-1] , tangent = (raws[raws.Length - 1].value - raws[raws.Length - 2].value) / (raws[raws.Length - 1].time - raws[raws.Length - 2].time)});
		Node previousX = nodes[0];
		Node previousY = nodes[0];
		List<Vector2> xSamples = new List<Vector2>();
		List<Vector2> ySamples = new List<Vector2>();
		// Two passes keep separate tangent components: xSamples keeps only x tangents and feeds
		// result.x, ySamples keeps only y tangents and feeds result.y.
		xSamples.Push(new Vector2(previousX.value.x, 0));
		ySamples.Push(new Vector2(0, previousY.value.y));
		// Sampling starts at sampleTime because the value at time 0 is pushed directly; the first
		// node sits at time 0, so no sample is taken against it and its zero-length span is never
		// divided by.
		float timeNext = sampleTime;
		foreach(Node node in nodes) {
			var xNode = new Node() { time = node.time, value = node.value, tangent = new Vector2(node.tangent.x, 0) };
			var yNode = new Node() { time = node.time, value = node.value, tangent = new Vector2(0, node.tangent.y) };
			while(timeNext <= node.time) {
				xSamples.Push(interpolate(previousX, xNode, (timeNext - previousX.time) / (node.time - previousX.time)));
				ySamples.Push(interpolate(previousY, yNode, (timeNext - previousY.time) / (node.time - previousY.time)));
				timeNext += sampleTime;
			}
			previousX = xNode;
			previousY = yNode;
		}
		var result = new List<Vector2>();
		foreach(object[] point in Builtins.zip(xSamples, ySamples)) {
			var xSample = (Vector2) point[0];
			var ySample = (Vector2) point[1];
			result.Push(new Vector2(xSample.x, ySample.y));
		}
		return result;
	}
	
	[Serializable]
	private class RawNode
	{
		protected Vector2 _value;
		protected float _time;

		public Vector2 value {
			get {return _value;}
			set {_value = value;}
		}
		
		public float time {
			get {return _time;}
			set {_time = value;}
		}
	}
	
	[Serializable]
	private class Node : RawNode
	{
		protected Vector2 _tangent;

		public Vector2 tangent {
			get {return _tangent;}
			set {_tangent = value;}
		}
	}
}
