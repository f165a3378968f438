using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine state with its own temporary persistentDataPath.
/// </summary>
public abstract class TestEngine : IDisposable
{
	protected readonly string persistentPath;

	protected TestEngine()
	{
		persistentPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(persistentPath);
		GameHost.Setup(persistentPath);
	}

	public virtual void Dispose()
	{
		try { Directory.Delete(persistentPath, true); } catch (IOException) { }
	}
}
