using UnityEngine;

/// <summary>
/// The LobbyScene: the home base.
/// </summary>
public static class LobbyScene
{
	public static void Build()
	{
		GameObject canvas = global::Build.Canvas();
		new GameObject("Clock").AddComponent<Clock>();
	}
}
