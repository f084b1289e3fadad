// Part of the stand-in for the Unity engine: the audio listener, audio settings and the reverb filter.
namespace UnityEngine
{
	/// <summary>Hears the mix of the playing sources: each frame the OnAudioFilterRead of the
	/// behaviours on its object get that mix (zeros when silent or paused).</summary>
	public sealed class AudioListener : Behaviour
	{
		static float _volume = 1f;

		/// <summary>Global: scales everything heard, except sources that ignore listener volume.</summary>
		public static float volume { get { return _volume; } set { _volume = value; } }

		/// <summary>Global: holds every source that does not ignore listener pause.</summary>
		public static bool pause { get; set; }

		internal static void ResetStatics() { _volume = 1f; pause = false; }
	}

	public static class AudioSettings
	{
		static double dsp;

		/// <summary>The audio clock in seconds: advances with real time, frame by frame.</summary>
		public static double dspTime { get { return dsp; } }

		public static int outputSampleRate { get; set; } = AudioClip.DefaultFrequency;

		internal static void Advance(double seconds) { dsp += seconds; }
		internal static void ResetStatics() { dsp = 0; outputSampleRate = AudioClip.DefaultFrequency; }
	}

	public enum AudioReverbPreset
	{
		Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave,
		Arena, Hangar, CarpetedHallway, Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry,
		Plain, ParkingLot, SewerPipe, Underwater, Drugged, Dizzy, Psychotic, User,
	}

	/// <summary>Reverb settings kept as data; nothing is filtered.</summary>
	public sealed class AudioReverbFilter : Behaviour
	{
		public AudioReverbPreset reverbPreset = AudioReverbPreset.User;
		public float dryLevel;
		public float room = -1000f;
		public float roomHF = -100f;
		public float roomLF;
		public float decayTime = 1.49f;
		public float decayHFRatio = 0.83f;
		public float reflectionsLevel = -2602f;
		public float reflectionsDelay;
		public float reverbLevel = 200f;
		public float reverbDelay = 0.011f;
		public float hfReference = 5000f;
		public float lFReference = 250f;
		public float diffusion = 100f;
		public float density = 100f;
	}
}
