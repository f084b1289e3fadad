using System;
using UnityEngine;

/// The engine's part of starting the game: builds the first level and runs frames.
public static class Program
{
	public static void Main(string[] args)
	{
		Host.echo = true;
		Host.Run(1);
	}
}
