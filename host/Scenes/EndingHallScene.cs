using UnityEngine;

/// <summary>
/// The ending-hall scene that SceneToLoad.endingScene leads to.
/// </summary>
public static class EndingHallScene
{
	public static void Build()
	{
		GameObject canvas = global::Build.Canvas();
		global::Build.Add<EHallSpawner>("EHallSpawner", canvas.transform);
	}
}
