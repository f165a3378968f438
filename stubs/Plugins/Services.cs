// Stand-ins for outside services: Steam (Steamworks.SteamUserStats and SteamManager, stats kept in memory),
// the analytics service (it records the events it is sent), IMG2Sprite (loads a screenshot file as a blank
// sprite) and MouseOperations (records the OS mouse events it is asked to raise).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUserStats
	{
		static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		static readonly HashSet<string> achievements = new HashSet<string>();

		/// <summary>Stats and achievements stored so far: what a test reads.</summary>
		public static IDictionary<string, int> Stats { get { return stats; } }
		public static ICollection<string> Achievements { get { return achievements; } }
		public static int StoreCount { get; private set; }

		public static bool GetStat(string name, out int data) { return stats.TryGetValue(name, out data) || true; }

		public static bool SetStat(string name, int data)
		{
			stats[name] = data;
			return true;
		}

		public static bool SetAchievement(string name) { return achievements.Add(name) || true; }

		public static bool StoreStats()
		{
			StoreCount++;
			return true;
		}

		public static void Reset()
		{
			stats.Clear();
			achievements.Clear();
			StoreCount = 0;
		}
	}
}

/// <summary>The Steam connection: initialized once its object wakes, unless it is set to the no-Steam version.</summary>
public class SteamManager : MonoBehaviour
{
	static SteamManager instance;
	public bool noSteamVersion;

	public static bool Initialized { get { return instance != null && !instance.noSteamVersion; } }

	public static SteamManager GetInstance() { return instance; }

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
}

/// <summary>The analytics service: records each event it is sent, with its arguments.</summary>
public class StarStoryAnalytics : MonoBehaviour
{
	public static StarStoryAnalytics Instance { get; private set; }
	public readonly List<string> sent = new List<string>();

	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Record(string name, params object[] args) { sent.Add(name + (args.Length > 0 ? " " + string.Join(" ", args) : "")); }

	public void SendStartSession() { Record("StartSession"); }
	public void SendEndSession() { Record("EndSession"); }
	public void SendDeath() { Record("Death"); }
	public void SendEnterLobby() { Record("EnterLobby"); }
	public void SendNodeComplete(string node) { Record("NodeComplete", node); }
	public void SendCraftDroid(string item, int count) { Record("CraftDroid", item, count); }
	public void SendCraftPile(string item, int count) { Record("CraftPile", item, count); }
	public void SendCraftWorkbrench(string item) { Record("CraftWorkbench", item); }
	public void SendCraftTech(string item) { Record("CraftTech", item); }
	public void SendJourneyResource(string item, int count) { Record("JourneyResource", item, count); }
	public void SendJourneyEquipment(string item, int count) { Record("JourneyEquipment", item, count); }
}

public class IMG2Sprite : MonoBehaviour
{
	public static IMG2Sprite instance;

	void Awake() { instance = this; }

	/// <summary>A blank sprite for an image file that exists, else null.</summary>
	public Sprite LoadNewSprite(string filePath, float pixelsPerUnit)
	{
		if (!File.Exists(filePath))
			return null;
		return new Sprite { name = Path.GetFileNameWithoutExtension(filePath) };
	}
}

public static class MouseOperations
{
	[Flags]
	public enum MouseEventFlags
	{
		LeftDown = 0x00000002,
		LeftUp = 0x00000004
	}

	/// <summary>The events raised so far: what a test reads.</summary>
	public static readonly List<MouseEventFlags> Raised = new List<MouseEventFlags>();

	public static void MouseEvent(MouseEventFlags value) { Raised.Add(value); }
}
