using UnityEngine;
using System.Collections;

/// <summary>
/// A King that only stands guard: his box detectors find the staff as the King's do. From the
/// front the staff is deflected, tinted with its charge; a staff in his back gets the King's hurt
/// reaction, with no lives and no fight behind it.
/// </summary>
[System.Serializable]
public class KingFakeSecSys : MonoBehaviour
{
	public Animation anim;
	public Renderer deflectEffect;
	
	private KingSounds localSoundConfig;
	private AudioSourcePool audioSources;
	private bool deflecting;
	private bool hurt;
	
	public void Awake ()
	{
		audioSources = GetComponent<AudioSourcePool>();
		localSoundConfig = SoundConfig.config.bosses.king;
	}
	
	public void HitByStaff (bool isBackBox, Vector3 staffPosition, Charge charge)
	{
		if (isBackBox)
		{
			// Once per hurt clip, however often the staff's pulsing trigger enters again.
			if (!hurt)
				StartCoroutine(Hurt());
		}
		else if (!deflecting)
		{
			deflecting = true;
			deflectEffect.gameObject.SetActive(true);
			Color c = ColorConfig.config.neutralColor;
			if (charge == Charge.Positive)
				c = ColorConfig.config.positiveColor;
			else if (charge == Charge.Negative)
				c = ColorConfig.config.negativeColor;
			deflectEffect.material.SetColor("_TintColor", c);
			UpdateStaffPosition(staffPosition);
			SoundConfig.play(
					audioSources.GetIdle(),
					localSoundConfig.blockStaffFullSound,
					SoundPriority.NearbyObject(transform.position));
		}
	}
	
	public IEnumerator Hurt ()
	{
		hurt = true;
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.hitByStaffShout,
				SoundPriority.NearbyObject(transform.position));
		SoundConfig.play(
				audioSources.GetIdle(),
				localSoundConfig.hitByStaffEffect,
				SoundPriority.NearbyObject(transform.position));
		anim.Play("Hurt");
		yield return new WaitForSeconds(anim["Hurt"].length);
		anim.Play("Idle");
		hurt = false;
	}
	
	public void UpdateStaffPosition (Vector3 staffPosition)
	{
		if (deflecting)
			deflectEffect.transform.position = staffPosition;
	}
	
	public void StopDeflecting ()
	{
		deflecting = false;
		deflectEffect.gameObject.SetActive(false);
	}
}
