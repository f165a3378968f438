// Stand-in for the Unity engine (UnityEngine): time, application, logging, input, screen and the
// yield instructions. Values hold state for real; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = 0;
			timeScale = 1f;
		}
	}

	public static class Application
	{
		public static string dataPath { get; internal set; }
		public static string persistentDataPath { get; internal set; }
		internal static bool quitRequested;
		internal static readonly List<string> openedUrls = new List<string>();
		static readonly List<string> pendingScreenshots = new List<string>();

		public static void Quit()
		{
			quitRequested = true;
			PlayerPrefs.Save();
		}

		/// <summary>No browser here: the address is recorded.</summary>
		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}

		/// <summary>Written at the end of the frame, as Unity does; the picture is a blank placeholder.</summary>
		public static void CaptureScreenshot(string filename)
		{
			pendingScreenshots.Add(filename);
		}

		internal static void EndOfFrame()
		{
			foreach (string file in pendingScreenshots)
			{
				string path = Path.IsPathRooted(file) ? file : Path.Combine(Directory.GetCurrentDirectory(), file);
				File.WriteAllBytes(path, new byte[0]);
			}
			pendingScreenshots.Clear();
		}

		internal static void Reset()
		{
			quitRequested = false;
			openedUrls.Clear();
			pendingScreenshots.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }

		public static void LogError(object message) { Console.Error.WriteLine(message); }

		public static void LogException(Exception exception)
		{
			EngineHost.Exceptions.Add(exception);
			Console.Error.WriteLine(exception);
		}
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		public static Texture2D texture { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { Cursor.texture = texture; }
	}

	/// <summary>As the player does, keeps the size in PlayerPrefs and restores it at start (1920x1080 full screen at first).</summary>
	public static class Screen
	{
		const string WidthKey = "Screenmanager Resolution Width", HeightKey = "Screenmanager Resolution Height", FullKey = "Screenmanager Is Fullscreen mode";

		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; private set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
			PlayerPrefs.SetInt(WidthKey, width);
			PlayerPrefs.SetInt(HeightKey, height);
			PlayerPrefs.SetInt(FullKey, fullscreen ? 1 : 0);
		}

		internal static void Restore()
		{
			width = int.Parse(PlayerPrefs.GetString(WidthKey, "1920"));
			height = int.Parse(PlayerPrefs.GetString(HeightKey, "1080"));
			fullScreen = PlayerPrefs.GetString(FullKey, "1") == "1";
		}
	}

	public class Display
	{
		/// <summary>The displays the host says this machine has; one 1920x1080 display unless it says otherwise.</summary>
		public static Display[] displays = { new Display(1920, 1080) };

		public int systemWidth;
		public int systemHeight;

		public Display(int systemWidth, int systemHeight)
		{
			this.systemWidth = systemWidth;
			this.systemHeight = systemHeight;
		}
	}

	public static class LayerMask
	{
		static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GameObject" };

		public static int NameToLayer(string name) { return layers.IndexOf(name); }

		public static string LayerToName(int layer) { return layer >= 0 && layer < layers.Count ? layers[layer] : ""; }
	}

	/// <summary>Keys and the mouse as the host or a test sets them; a key pressed counts for the next frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		/// <summary>Host and tests: the key goes down for the next frame and is released after it.</summary>
		public static void PressKey(KeyCode key) { down.Add(key); }

		/// <summary>Host and tests: the key stays held until released.</summary>
		public static void HoldKey(KeyCode key, bool hold)
		{
			if (hold)
				held.Add(key);
			else
				held.Remove(key);
		}

		internal static void EndFrame() { down.Clear(); }

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Minus = 45, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Equals = 61, Backslash = 92,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>There is no physics step: the coroutine goes on in the next frame.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>Reads a local file (file:// or a path) at once; other addresses give an error and no bytes.</summary>
	public class WWW
	{
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path))
				bytes = File.ReadAllBytes(path);
			else
			{
				bytes = new byte[0];
				error = "Cannot load " + url;
			}
		}
	}
}
