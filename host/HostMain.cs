using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start command: boots the game at the main menu and runs frames at a fixed step until the game
/// quits or the frame count given first on the command line is reached. What follows it is the
/// player's input, taken in order: "click:Name" clicks the active button of that name (or path, or
/// "Path#n" for the n-th child of the object at Path) once it is on screen, "hover:Name" moves the
/// pointer from the object it was over onto the active object of that name (or path, or "Path#n"),
/// "key:Escape" presses a key, "wait:N" lets N frames pass.
/// Usage: Host.exe [frames] [click:Name | hover:Name | key:KeyCode | wait:N ...]
/// </summary>
public static class HostMain
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
		string persistent = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-host");
		Directory.CreateDirectory(persistent);
		GameHost.Setup(persistent);
		// A fixed seed, so that a run of the same inputs draws the same rolls (battles, cases, branches).
		UnityEngine.Random.InitState(0);
		EngineHost.LoadScene("MainMeny");

		int step = 1;
		int waitUntil = 0;
		int frame = 0;
		int loadsSeen = EngineHost.SceneLoads;
		for (; frame < frames && !EngineHost.QuitRequested; frame++)
		{
			// A scene just loaded has not run its first frames yet: no player clicks it within half a second.
			if (loadsSeen != EngineHost.SceneLoads)
				waitUntil = Math.Max(waitUntil, frame + 15);
			loadsSeen = EngineHost.SceneLoads;
			if (step < args.Length && frame >= waitUntil && Perform(args[step], frame, ref waitUntil))
			{
				Console.WriteLine("Host: frame " + frame + ": " + args[step]);
				step++;
				waitUntil = Math.Max(waitUntil, frame + 15);
			}
			EngineHost.RunFrame();
		}
		Console.WriteLine("Host: " + frame + " frames, scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
			+ ", " + (args.Length - step > 0 ? (args.Length - step) + " inputs not taken, " : "")
			+ EngineHost.Exceptions.Count + " exceptions");
		return EngineHost.Exceptions.Count == 0 && step >= args.Length ? 0 : 1;
	}

	/// <summary>The object of that name or path; "Path#n" names the n-th child (from 1) of the object at Path.</summary>
	static GameObject Target(string arg)
	{
		Match child = Regex.Match(arg, @"^(.+)#(\d+)$");
		GameObject target = GameObject.Find(child.Success ? child.Groups[1].Value : arg);
		if (!child.Success || target == null)
			return target;
		int n = int.Parse(child.Groups[2].Value);
		target = n >= 1 && n <= target.transform.childCount ? target.transform.GetChild(n - 1).gameObject : null;
		return target != null && target.activeInHierarchy ? target : null;
	}

	public static bool Perform(string input, int frame, ref int waitUntil)
	{
		int colon = input.IndexOf(':');
		string verb = colon < 0 ? input : input.Substring(0, colon);
		string arg = colon < 0 ? "" : input.Substring(colon + 1);
		switch (verb)
		{
			case "click":
				GameObject target = Target(arg);
				Button button = target == null ? null : target.GetComponent<Button>();
				if (button == null || !button.interactable)
					return false;
				try
				{
					button.onClick.Invoke();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				return true;
			case "hover":
				GameObject over = Target(arg);
				if (over == null)
					return false;
				EngineHost.PointerEnter(over);
				return true;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
				return true;
			case "wait":
				waitUntil = frame + int.Parse(arg);
				return true;
			default:
				throw new ArgumentException("Unknown input " + input);
		}
	}
}
