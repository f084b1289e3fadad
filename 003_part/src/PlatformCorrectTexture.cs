/*
 * Stores two serialized textures and returns the Nintendo one when the hardware mode is WiiU, and
 * the PC one otherwise.
 */
using System;
using UnityEngine;


[Serializable]
public class PlatformCorrectTexture
{
	public Texture pcTexture;
	public Texture nintendoTexture;

	public PlatformCorrectTexture()
	{
	}

	public Texture GetPlatformTexture()
	{
		return BuildConfig.hardwareMode != HardwareMode.WiiU ? this.pcTexture : this.nintendoTexture;
	}
}
