/*
 * Each frame, maps a rigidbody's motion through two curves to the pitch and volume of this
 * object's audio source. Awake picks the rigidbody once: customRigidbody if set, otherwise this
 * object's own. Rotation mode reads the absolute angular velocity about z; any other mode uses
 * speed in the x/y plane.
 */
using UnityEngine;
using System;

[Serializable]
[RequireComponent (typeof (Rigidbody))]
public class RollerAudioSourceFilter : MonoBehaviour
{
	public AnimationCurve pitchFilter;
	public AnimationCurve volumeFilter;

	public RollerAudioSourceFilterMode input;
	
	public Rigidbody customRigidbody;
	private Rigidbody localRigidbody;
	
	private AudioSource _localAudio;
	public AudioSource localAudio { get {
		if( ! _localAudio )
		{
			_localAudio = GetComponent<AudioSource>();
		}
		return _localAudio;
	}}
	
	public void Awake()
	{
		localRigidbody = ( ! customRigidbody ) ? rigidbody : customRigidbody;
	}
		
	public void Update()
	{
		if( localAudio )
		{
			switch (input)
			{
				case RollerAudioSourceFilterMode.Rotation:
				{
					float rotation = Mathf.Abs( localRigidbody.angularVelocity.z );
					// The pitch curve gives a divisor: a curve value of 2 yields pitch 0.5.
					localAudio.pitch = 1.0f / pitchFilter.Evaluate( rotation );
					// The volume curve is read in decibels and converted to linear gain.
					localAudio.volume = SoundTool.DecibelToLinear( volumeFilter.Evaluate( rotation ) );
					break;
				}
				default:
				{
					float speed = Mathf.Sqrt(
						(float) Math.Pow( localRigidbody.velocity.x , 2 ) +
						(float) Math.Pow( localRigidbody.velocity.y , 2 )
					);
					
					localAudio.pitch = 1.0f / pitchFilter.Evaluate( speed );
					localAudio.volume = SoundTool.DecibelToLinear( volumeFilter.Evaluate( speed ) );
					break;
				}
			}
		}
	}
}
