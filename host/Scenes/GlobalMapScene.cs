using UnityEngine;

/// <summary>
/// The GlobalMap scene: the journey on the map.
/// </summary>
public static class GlobalMapScene
{
	public static void Build()
	{
		GameObject canvas = global::Build.Canvas();
		global::Build.Add<EventMapController>("EventMapController", canvas.transform);
	}
}
