// Part of the stand-in for the Unity engine: textures as plain pixel data, movie textures on the frame clock, and a tiny PNG writer.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Texture : Object
	{
		protected int _width, _height;

		protected Texture() { }

		public int width { get { return _width; } }
		public int height { get { return _height; } }
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}

	/// <summary>Pixels are kept as Colors, row by row from the bottom-left; out-of-range coordinates
	/// repeat or clamp by <c>wrapMode</c>. A new texture is transparent black.</summary>
	public class Texture2D : Texture
	{
		Color[] _pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			_width = System.Math.Max(1, width);
			_height = System.Math.Max(1, height);
			this.format = format;
			_pixels = new Color[_width * _height];
		}

		public TextureFormat format { get; private set; }

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp)
			{
				x = System.Math.Clamp(x, 0, _width - 1);
				y = System.Math.Clamp(y, 0, _height - 1);
			}
			else
			{
				x = ((x % _width) + _width) % _width;
				y = ((y % _height) + _height) % _height;
			}
			return y * _width + x;
		}

		public Color GetPixel(int x, int y) { return _pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { _pixels[Index(x, y)] = color; }

		/// <summary>Nothing to upload here.</summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
	}

	/// <summary>A movie has no frames: once played it counts as playing for <c>duration</c> seconds of
	/// frame time (at least until the next frame), then stops unless it loops. Its audio is a separate AudioSource.</summary>
	public class MovieTexture : Texture
	{
		internal static readonly List<MovieTexture> playing = new List<MovieTexture>();
		float _played;

		public MovieTexture() { }

		/// <summary>For whoever builds a level: a film of that name lasting that many seconds.</summary>
		public MovieTexture(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}

		public float duration { get; private set; }
		public bool loop;
		public bool isReadyToPlay { get { return true; } }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (isPlaying) return;
			isPlaying = true;
			playing.Add(this);
		}

		public void Pause()
		{
			isPlaying = false;
			playing.Remove(this);
		}

		public void Stop()
		{
			Pause();
			_played = 0f;
		}

		internal static void AdvanceAll(float dt)
		{
			foreach (var m in playing.ToArray())
			{
				m._played += dt;
				if (m._played < m.duration) continue;
				if (m.loop) m._played = m.duration > 0f ? m._played % m.duration : 0f;
				else m.Stop();
			}
		}
	}

	/// <summary>Writes 8-bit RGBA PNG files (one zlib-compressed IDAT chunk).</summary>
	internal static class Png
	{
		static uint[] crcTable;

		internal static byte Byte(float v) { return (byte)System.Math.Clamp((int)System.Math.Round(v * 255f), 0, 255); }

		internal static byte[] Blank(int width, int height)
		{
			var rgba = new byte[width * height * 4];
			for (int i = 3; i < rgba.Length; i += 4) rgba[i] = 255;
			return Encode(width, height, rgba);
		}

		internal static byte[] Encode(int width, int height, byte[] rgba)
		{
			var raw = new byte[(width * 4 + 1) * height];
			for (int y = 0; y < height; y++)
				Array.Copy(rgba, y * width * 4, raw, y * (width * 4 + 1) + 1, width * 4);
			byte[] packed;
			using (var ms = new MemoryStream())
			{
				using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
				packed = ms.ToArray();
			}
			var header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8; header[9] = 6; // 8 bits per channel, RGBA
			using (var png = new MemoryStream())
			{
				png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				Chunk(png, "IHDR", header);
				Chunk(png, "IDAT", packed);
				Chunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var buf = new byte[data.Length + 12];
			BigEndian(buf, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
			Array.Copy(data, 0, buf, 8, data.Length);
			BigEndian(buf, 8 + data.Length, Crc(buf, 4, data.Length + 4));
			s.Write(buf, 0, buf.Length);
		}

		static uint Crc(byte[] b, int start, int count)
		{
			if (crcTable == null)
			{
				var t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				crcTable = t;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}
	}
}
