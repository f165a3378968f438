// The stand-in engine's side that faces the host and the tests (Unity has no such class: its editor and
// player do this): paths, scene builders, prefabs, frames, the pointer, and what the run logged.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameStep = 1f / 30f;

		/// <summary>Exceptions that scripts threw during messages and coroutines, as Unity logs them.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static bool QuitRequested { get { return Application.quitRequested; } }

		/// <summary>How many scenes have been loaded since the reset.</summary>
		public static int SceneLoads { get; internal set; }

		public static IList<string> OpenedUrls { get { return Application.openedUrls; } }

		/// <summary>A fresh engine: no objects, scenes, prefabs or time; the given paths.</summary>
		public static void Reset(string dataPath, string persistentDataPath)
		{
			Engine.Reset();
			Time.Reset();
			Application.Reset();
			Input.Reset();
			Resources.Reset();
			Resources.prefabs.Clear();
			PlayerPrefs.Reset();
			SceneManager.builders.Clear();
			SceneManager.buildOrder.Clear();
			Exceptions.Clear();
			SceneLoads = 0;
			hovered = null;
			Display.displays = new[] { new Display(1920, 1080) };
			Application.dataPath = dataPath;
			Application.persistentDataPath = persistentDataPath;
			Screen.Restore();
		}

		/// <summary>Adds a scene to the build settings: its index is the order of registration.</summary>
		public static void RegisterScene(string name, Action builder)
		{
			SceneManager.builders[name] = builder;
			if (!SceneManager.buildOrder.Contains(name))
				SceneManager.buildOrder.Add(name);
		}

		/// <summary>Builds a prefab: an object kept out of the scenes, whose scripts never run; Instantiate clones it.</summary>
		public static GameObject BuildPrefab(string name, Action<GameObject> build)
		{
			bool was = Engine.BuildingPrefab;
			Engine.BuildingPrefab = true;
			try
			{
				var go = new GameObject(name);
				build(go);
				return go;
			}
			finally
			{
				Engine.BuildingPrefab = was;
			}
		}

		/// <summary>What Resources.Load gives for a GameObject at this path.</summary>
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			Resources.prefabs[path] = prefab;
		}

		/// <summary>Loads a scene at once, as the player loads the first scene.</summary>
		public static void LoadScene(string name)
		{
			SceneManager.Build(name);
		}

		public static void RunFrame(float dt = FrameStep)
		{
			Engine.Frame(dt);
		}

		public static void RunFrames(int count, float dt = FrameStep)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Engine.Frame(dt);
		}

		static GameObject hovered;

		/// <summary>The pointer leaves the object it was over (pointer exit) and enters this one (pointer
		/// enter); as the event system does, each goes to the object's active handler components, and
		/// what a handler throws is logged.</summary>
		public static void PointerEnter(GameObject target)
		{
			GameObject left = hovered;
			hovered = target;
			var data = new PointerEventData();
			if (left != null)
				foreach (IPointerExitHandler handler in Handlers<IPointerExitHandler>(left))
					Send(() => handler.OnPointerExit(data));
			foreach (IPointerEnterHandler handler in Handlers<IPointerEnterHandler>(target))
				Send(() => handler.OnPointerEnter(data));
		}

		static List<T> Handlers<T>(GameObject go)
		{
			var found = new List<T>();
			foreach (T handler in go.GetComponents<T>())
				if (!(handler is Behaviour) || ((Behaviour)(object)handler).isActiveAndEnabled)
					found.Add(handler);
			return found;
		}

		static void Send(Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 3000, float dt = FrameStep)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Engine.Frame(dt);
			}
			return condition();
		}
	}
}
