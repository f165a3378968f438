using System;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Sets the paths and registers the scenes and prefabs, as the player does from its build settings.
/// </summary>
public static class GameHost
{
	/// <summary>The one audio mixer asset that every scene's scripts share.</summary>
	public static AudioMixer Mixer;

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

	/// <summary>The build settings: scene indices 2, 3 and 4 are the ones SceneToLoad names.</summary>
	public static void Setup(string persistentDataPath)
	{
		EngineHost.Reset(FindAssets(), persistentDataPath);
		Mixer = new AudioMixer { name = "MainMixer" };
		EngineHost.RegisterScene("MainMeny", MenuScenes.MainMeny);
		EngineHost.RegisterScene("LoadingScene", MenuScenes.LoadingScene);
		EngineHost.RegisterScene("GlobalMap", GlobalMapScene.Build);
		EngineHost.RegisterScene("LobbyScene", LobbyScene.Build);
		EngineHost.RegisterScene("EndingHall", EndingHallScene.Build);
		MenuScenes.Prefabs();
		GlobalMapScene.Prefabs();
	}
}
