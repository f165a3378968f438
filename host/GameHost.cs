using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Sets the paths and registers the scenes and prefabs, as the player does from its build settings.
/// </summary>
public static class GameHost
{
	/// <summary>The Assets/ folder of the project, found upwards from the program's folder.</summary>
	public static string FindAssets()
	{
		for (string dir = AppDomain.CurrentDomain.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
		{
			if (File.Exists(Path.Combine(dir, "Assembly-CSharp.csproj")))
				return Path.Combine(dir, "Assets");
		}
		throw new DirectoryNotFoundException("Assets/ not found above " + AppDomain.CurrentDomain.BaseDirectory);
	}

	public static void Setup(string persistentDataPath)
	{
		EngineHost.Reset(FindAssets(), persistentDataPath);
	}
}
