/*
 * Each LoadingDone call cancels the pending unload under the old ident and schedules
 * Resources.UnloadUnusedAssets after a delay of 2 under a fresh ident, so calls made in quick
 * succession leave only the latest one pending.
 */
using System;
using Boo.Lang;
using UnityEngine;

public static class GCUtility
{
	[NonSerialized]
	static int currentIdent = TimeDelayFramework.GetNextUniqueInt ();

	public static void LoadingDone ()
	{
		TimeDelayFramework.StopAllWithIdent (currentIdent);
		currentIdent = TimeDelayFramework.GetNextUniqueInt ();
		TimeDelayFramework.AddWithId (2f, currentIdent, new CompilerGenerated.ActionCallable (UnloadUnused));
	}

	internal static void UnloadUnused ()
	{
		Resources.UnloadUnusedAssets ();
	}
}
