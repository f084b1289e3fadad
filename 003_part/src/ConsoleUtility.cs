/*
 * Provides a static Rumble entry point that takes a byte pattern and a bit count.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class ConsoleUtility
{
	public ConsoleUtility ()
	{
	}

	public static void Rumble (byte[] data, int bitCount)
	{
	}
}
