// Part of the stand-in for the Unity engine: audio clips as sample buffers (a blank placeholder reads as zeros).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal const int DefaultFrequency = 44100;

		readonly int _samples, _channels, _frequency;
		float[] data; // interleaved; null while the clip is blank (all zeros)

		/// <summary>A blank placeholder of one second.</summary>
		public AudioClip() : this("", 1f) { }

		/// <summary>A blank placeholder of that length (mono, 44100 Hz), for whoever builds the objects
		/// a scene would hold.</summary>
		public AudioClip(string name, float length) : this(name, (int)System.Math.Round(System.Math.Max(0f, length) * DefaultFrequency), 1, DefaultFrequency) { }

		internal AudioClip(string name, int lengthSamples, int channels, int frequency)
		{
			this.name = name;
			_samples = System.Math.Max(0, lengthSamples);
			_channels = System.Math.Max(1, channels);
			_frequency = System.Math.Max(1, frequency);
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip(name, lengthSamples, channels, frequency);
		}

		public float length { get { return _samples / (float)_frequency; } }
		public int samples { get { return _samples; } }
		public int frequency { get { return _frequency; } }
		public bool isReadyToPlay { get { return true; } }

		/// <summary>Writes data (interleaved) from that sample frame on, wrapping round the clip's end.</summary>
		public bool SetData(float[] data, int offsetSamples)
		{
			if (data == null || _samples == 0) return false;
			int total = _samples * _channels, start = Wrap(offsetSamples) * _channels;
			if (this.data == null) this.data = new float[total];
			for (int i = 0; i < data.Length; i++) this.data[(start + i) % total] = data[i];
			return true;
		}

		int Wrap(int frame) { return ((frame % _samples) + _samples) % _samples; }

		internal bool blank { get { return data == null; } }

		internal float Sample(int frame, int channel)
		{
			if (data == null || frame < 0 || frame >= _samples) return 0f;
			return data[frame * _channels + System.Math.Min(channel, _channels - 1)];
		}
	}
}
