using UnityEngine;

/// <summary>
/// Based on SettingsConfig, this script sets the music volume.
/// </summary>

[System.Serializable]
public class MusicVolumeProxy : MonoBehaviour
{
	/// <summary>
	/// The volume of the script.
	/// When set to 0.5, the global music volume will be mulitpled by 0.5.
	/// </summary>
	public float volume;

	/// <summary>
	/// -1 marks "not loaded yet"; Update keeps retrying the load until a callback replaces it.
	/// Settings values are divided by 100, so a stored 50 gives 0.5.
	/// </summary>
	private float musicVolume = -1;
	
	protected AudioSource localAudioSource;
	
	/// <summary>
	/// Called upon Awake, this function takes the volume from the audio source, then reads the music volume from SettingsConfig every second.
	/// </summary>
	public void Awake()
	{
		localAudioSource = GetComponent<AudioSource>();
		// The clip volume set in the inspector becomes the local factor, because Update overwrites
		// the source volume every frame.
		volume = localAudioSource.volume;
		
		// Re-reads the settings once per second, starting one second after Awake, so volume
		// changes apply while music plays.
		InvokeRepeating("ReadMusicVolume", 1.0f, 1.0f);
	}
	
	/// <summary>
	/// Reads the music volume from SettingsConfig.
	/// </summary>
	public void ReadMusicVolume()
	{
		SettingsConfig.Load(
			delegate(SettingsConfigState s)
			{
				musicVolume = s.musicVolume / 100.0f;
			}
		);
	}
	
	/// <summary>
	/// Called once a frame, it ensures that the music volume is properly read from the game.
	/// </summary>
	public void Update()
	{
		if( musicVolume == -1.0f )
		{
			SettingsConfig.Load(
				delegate(SettingsConfigState s)
				{
					musicVolume = s.musicVolume / 100.0f;
					// The first frame that loads settings applies the volume at once, from inside
					// the callback.
					localAudioSource.volume = musicVolume * volume;
				}
			);
		}
		else
		{
			localAudioSource.volume = musicVolume * volume;
		}
	}
}
