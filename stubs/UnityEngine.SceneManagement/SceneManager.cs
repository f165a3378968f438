// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built by the builders the
// host registers; LoadScene builds the next scene at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string sceneName;

		internal Scene(string name) { sceneName = name; }

		public string name { get { return sceneName; } }

		public GameObject[] GetRootGameObjects()
		{
			string n = sceneName;
			return Engine.LiveObjects().Where(g => g.transform.parent == null && g.sceneName == n).ToArray();
		}
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly List<string> buildOrder = new List<string>();

		public static Scene GetActiveScene() { return new Scene(Engine.ActiveSceneName); }

		public static void LoadScene(string sceneName)
		{
			if (!builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			Engine.PendingScene = sceneName;
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= buildOrder.Count)
			{
				Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex);
				return;
			}
			LoadScene(buildOrder[sceneBuildIndex]);
		}

		/// <summary>Destroys all but the DontDestroyOnLoad objects, builds the scene, then wakes its objects.</summary>
		internal static void Build(string sceneName)
		{
			Engine.BeginSceneLoad(sceneName);
			EngineHost.SceneLoads++;
			try
			{
				builders[sceneName]();
			}
			finally
			{
				Engine.EndSceneLoad();
			}
		}
	}
}
