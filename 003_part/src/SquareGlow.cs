/*
 * Builds a glow texture for a box whose parent may be stretched: a solid core plus a border whose
 * alpha comes from averaged MathOfMagnets attraction strengths, normalized by the strongest
 * boundary value. Along the parent's longer axis the grid grows by a small aspect-based factor,
 * and the glow's own local scale is set to cancel the parent's stretch. GenerateTexture does both,
 * while AdaptToNewShape only rescales.
 */
using UnityEngine;
using System;

[Serializable]
public class SquareGlow : Glow
{
	public int resolution = 64;
	
	[NonSerialized]
	private static float relativeCoreSize = 0.0625f;
		
	/// <summary>
	/// Mean of steps squared samples on a unit grid from anchor; with 4 steps, each of the 16
	/// samples weighs 1/16.
	/// </summary>
	public float Average(Vector2 anchor, int steps, Vector2 center, Vector2 dim)
	{
		float sum = 0;
		for(int stepX = 0; stepX < steps; stepX++) {
			for(int stepY = 0; stepY < steps; stepY++) {
				var pos = anchor + new Vector2(stepX, stepY);
				var intensity = MathOfMagnets.AttractionStrengthOfBody(pos, center, dim);
				sum += intensity / (steps * steps);
			}
		}
		return sum;
	}
	
	public Vector2 SufficientlyLargerSize(int fullSize)
	{
		var parentScale = this.transform.parent.localScale;
		return Wide(parentScale) ?
			new Vector2(
				SufficientlyLargerResolution(parentScale.x, parentScale.y, fullSize),
				fullSize) :
			new Vector2(
				fullSize,
				SufficientlyLargerResolution(parentScale.y, parentScale.x, fullSize));
	}
	
	/// <summary>
	/// Example: large 3 and small 1 give 1 + 0.0625 * 2 = 1.125.
	/// </summary>
	public float SufficientlyLargerAspect(float large, float small)
	{
		var aspect = large/small - 1;
		return 1 + relativeCoreSize * aspect;
	}
	
	public float SufficientlyLargerResolution(float large, float small, int fullSize)
	{
		var result = fullSize * SufficientlyLargerAspect(large, small);
		int mod = 2;
		// Rounds up to an even count: 64 * 1.1 = 70.4 becomes 72.
		return mod * Mathf.Ceil(result/mod);
	}
	
	public bool Wide(Vector2 t)
	{
		return t.x > t.y;
	}
	
	public Vector2 TextureResolution()
	{
		var parentScale = this.transform.parent.localScale;
		var result = new Vector2(resolution, resolution);
		if(parentScale.x == parentScale.y) {
		} else if(Wide(parentScale)) {
			result.x = SufficientlyLargerResolution(parentScale.x, parentScale.y, resolution);
		} else {
			result.y = SufficientlyLargerResolution(parentScale.y, parentScale.x, resolution);
		}
		return result;
	}
	
	public void AdaptToNewShape()
	{
		var parentTransform = this.transform.parent;
		var scale = parentTransform.localScale;
		var transformScale = Vector3.one;
		if(scale.x == scale.y) {
		} else if(Wide(scale)) {
			// Cancels the parent's stretch and widens slightly: a 3 by 1 parent gives 1/3 * 1.125
			// = 0.375.
			transformScale.x = scale.y / scale.x * SufficientlyLargerAspect(scale.x, scale.y);
		} else {
			transformScale.y = scale.x / scale.y * SufficientlyLargerAspect(scale.y, scale.x);
		}
		this.transform.localScale = 16f * (this.transform.localRotation * transformScale);
	}
	
	public Texture2D GenerateTexture()
	{
		Transform parentTransform = this.transform.parent;
		Vector3 scale = parentTransform.localScale;
		Vector2 textureResolution = new Vector2(resolution * 4, resolution * 4);
		Vector2 gridResolution = new Vector2(resolution, resolution);
		Vector3 transformScale = Vector3.one;
		var subSteps = 4;
		// With resolution 64, padding is 64 * 0.46875 = 30, leaving a solid core of 4 cells per
		// square axis, which is relativeCoreSize of the grid.
		var core = 0.5 * (1 - relativeCoreSize);
		var padding = core * resolution;
		
		if(scale.x == scale.y) {			
		} else if(Wide(scale)) {
			gridResolution.x = SufficientlyLargerResolution(scale.x, scale.y, resolution);
			textureResolution.x = gridResolution.x * subSteps;
			transformScale.x = scale.y / scale.x * SufficientlyLargerAspect(scale.x, scale.y);
		} else {
			gridResolution.y = SufficientlyLargerResolution(scale.y, scale.x, resolution);
			textureResolution.y = gridResolution.y * subSteps;
			transformScale.y = scale.x / scale.y * SufficientlyLargerAspect(scale.y, scale.x);			
		}
		this.transform.localScale = 16f * (this.transform.localRotation * transformScale);
		var result = new Texture2D((int)gridResolution.x, (int)gridResolution.y, TextureFormat.ARGB32, false);
		var paddingFixedY = new Vector2((float)padding, (float)padding);
		var paddingFixedX = gridResolution - paddingFixedY;
		// These are passed as the center and size of the core body in the 4x supersampled space;
		// for a 64 square grid they are (128, 128) and (64 - 60) * 4 = 16.
		var erasureTexPosStart = textureResolution * 0.5f;
		var erasureTexPosEnd = paddingFixedX - paddingFixedY;
		erasureTexPosEnd = erasureTexPosEnd * (float)subSteps;
		var gridPos = new Vector2(0.5f, 0.5f);
		var strongestBoundaryIntensity = MathOfMagnets.StrongestAttractionStrengthNearBody(erasureTexPosEnd, gridPos);
		Action<int, int, float> setPixel = delegate(int i, int j, float intensity) {
			result.SetPixel(i, j, new Color(1, 1, 1, intensity));
		};
		// Writes a cell and its point-mirror through the grid center, so each strip below also
		// fills the opposite side.
		Action<int, int, float> symMidPass = delegate(int i, int j, float stepped) {
			setPixel(i, j, stepped);
			setPixel((int)(gridResolution.x - 1 - i), (int)(gridResolution.y - 1 - j), stepped);
		};
		Func<int, int, float> computeSample = delegate(int i, int j) {
			return Average(new Vector2(i, j) * (float)subSteps + new Vector2(0.5f, 0.5f), subSteps, erasureTexPosStart, erasureTexPosEnd) / strongestBoundaryIntensity;			
		};
		// The core gets full alpha; the left and bottom strip loops and their mirrors then cover
		// every cell outside it.
		for(int x = (int)paddingFixedY.x; x < (int)paddingFixedX.x; x++) {
			for(int y = (int)paddingFixedY.y; y < (int)paddingFixedX.y; y++) {
				setPixel(x, y, 1);
			}
		}
		for(int x = 0; x < (int)paddingFixedY.x; x++) {
			for(int y = 0; y < (int)paddingFixedX.y; y++) {
				symMidPass(x, y, computeSample(x, y));
			}
		}
		for(int x = (int)paddingFixedY.x; x < (int)gridResolution.x; x++) {
			for(int y = 0; y < (int)paddingFixedY.y; y++) {
				symMidPass(x, y, computeSample(x, y));
			}
		}
		result.Apply();
		return result;
	}
}
