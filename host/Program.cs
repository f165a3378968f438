using System;
using UnityEngine;

/// <summary>
/// The start command: boots the game at its first scene and runs frames at a fixed step until the
/// game quits or the frame count given on the command line is reached.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
		Console.WriteLine("Host: no scenes registered yet");
		return 0;
	}
}
