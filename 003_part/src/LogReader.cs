using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Boo.Lang;
using UnityEngine;

public static class LogReader
{
	public static IEnumerator LogAsString (CompilerGenerated.StringCallback f)
	{
		// Reads the log through a file URL so it can be fetched asynchronously; the callback
		// receives the text once the request finishes.
		WWW www = new WWW (new StringBuilder ("file://").Append (LogPath ()).ToString ());
		yield return www;
		f (www.text);
	}

	/// <summary>
	/// The log is expected beside the data folder as output_log.txt.
	/// </summary>
	public static string LogPath ()
	{
		return new StringBuilder ().Append (Application.dataPath).Append ("/output_log.txt").ToString ();
	}

	public static bool CanFindLogFile ()
	{
		return File.Exists (LogPath ());
	}
}
