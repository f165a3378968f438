using UnityEngine;

/// <summary>
/// The ending-hall scene that SceneToLoad.endingScene leads to: EHallSpawner puts the ending hall
/// prefab into its holder and moves its try-again and main-menu buttons into the hall.
/// </summary>
public static class EndingHallScene
{
	public static void Build()
	{
		GameObject canvas = global::Build.Canvas();
		EHallSpawner spawner = global::Build.Add<EHallSpawner>("EHallSpawner", canvas.transform);
		spawner.holder = global::Build.UI("Holder", canvas.transform).transform;
		spawner.prefab = MenuScenes.EndingHallPrefab;
		spawner.buttons = global::Build.UI("Buttons", canvas.transform).transform;
		spawner.tryAgainButton = global::Build.Button("TryAgain", spawner.buttons, spawner.OnTryAgainClick).gameObject;
		spawner.mainMenyButton = global::Build.Button("HallMainMenu", spawner.buttons, spawner.OnMainMenuClick).gameObject;
	}
}
