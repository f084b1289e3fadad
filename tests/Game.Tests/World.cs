using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// Every test starts from an empty engine world with its own save folder.
public abstract class World : IDisposable
{
	protected readonly string saveDir;

	protected World()
	{
		Host.Reset();
		saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saveDir);
		Host.persistentDataPath = saveDir;
	}

	public virtual void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(saveDir, true); } catch (IOException) { }
	}
}
