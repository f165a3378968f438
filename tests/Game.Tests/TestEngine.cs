using System;
using System.IO;
using System.Linq;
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

	/// <summary>
	/// A dialog text in the current language, from the "locale" asset that DataBaseManager reads.
	/// </summary>
	protected static string DialogText(string key)
	{
		string line = ((TextAsset)Resources.Load("locale")).text.Split('\n').First(l => l.StartsWith(key + "\t"));
		return line.Split('\t')[Language.CurrentLanguage() == LanguageCode.RU ? 1 : 2].Replace("char(10)", "\n");
	}

	public virtual void Dispose()
	{
		try { Directory.Delete(persistentPath, true); } catch (IOException) { }
	}
}
