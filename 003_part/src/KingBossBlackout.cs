/*
 * Fades this renderer's material alpha in over fadeInSeconds when the fight starts. It fades out
 * over fadeOutSeconds when the king dies, or, for a treasure blackout, when the crown is picked
 * up. Update advances whichever fade flag is set.
 */
using UnityEngine;

[System.Serializable]
public class KingBossBlackout : KingBossElement
{
	public float fadeInSeconds = 2.0f;
	public float fadeOutSeconds = 2.0f;
	public bool isTreasureBlackout;
	
	private Material currentMat;
	
	private float currentAlpha = 1.0f;
	private bool fade;
	private bool fadeOut;
	
	public void Awake ()
	{
		// Reading Renderer.material gives this renderer its own material instance, so alpha
		// changes affect no other object.
		currentMat = GetComponent<Renderer>().material;
	}
	
	public override void ResetFight ()
	{
		fade = false;
		fadeOut = false;
		currentAlpha = 0;
		SetAlpha(0);
	}
	
	public override void StartFight ()
	{
		currentAlpha = 0;
		fade = true;
		fadeOut = false;
	}
	
	public override void KingDead ()
	{
		if (!isTreasureBlackout)
		{
			currentAlpha = 1;
			fadeOut = true;
			fade = false;
		}
	}
	
	public override void CrownPickedUp ()
	{
		if (isTreasureBlackout)
		{
			currentAlpha = 1;
			fadeOut = true;
			fade = false;
		}
	}
	
	public void Update ()
	{
		if (fade)
		{
			// Example: with fadeInSeconds 2 at 60 fps, each frame adds about 0.0083, and alpha
			// reaches 1 after about 2 s.
			currentAlpha += (Time.deltaTime / fadeInSeconds);
			SetAlpha(currentAlpha);
			if (currentAlpha >= 1)
			{
				fade = false;
			}
		}
		if (fadeOut)
		{
			currentAlpha -= (Time.deltaTime / fadeOutSeconds);
			SetAlpha(currentAlpha);
			if (currentAlpha <= 0)
			{
				fadeOut = false;
			}
		}
	}
	
	public void SetAlpha (float val)
	{
		float alpha = val;
		Color newCol = currentMat.color;
		newCol.a = alpha;
		currentMat.color = newCol;
	}
}
