using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle HUD of the GlobalMap scene, under the dialog HUD: BattleController (on the battle window,
/// hidden with the other BattleObjects until HudDialogController.OpenBattleWindow) with what the map
/// reads of it when no battle runs (IsRunningBattle, EndFight): the equipment pages, the player's
/// battle skeleton, the death and victory screen. The rest of a battle is added here.
/// </summary>
public static class BattleHud
{
	public static BattleController Build(HudDialogController hud, Transform canvas, RectTransform traveller)
	{
		GameObject field = global::Build.UI("BattleField", hud.transform);
		hud.BattleObjects = new[] { field };
		BattleController battle = field.AddComponent<BattleController>();
		battle.player.PlayerTransform = traveller;
		battle.PlayerEquipRoot = global::Build.UI("PlayerEquipRoot", field.transform).transform;
		battle.invTabs = JourneyHud.Tabs(field.transform, battle.SetActiveTab);
		GameObject player = global::Build.UI("BattlePlayer", field.transform);
		player.AddComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "idle";
		battle.playerAnimator = player.AddComponent<AnimatorController>();
		battle.enemyAdviceButton = global::Build.Button("EnemyAdvice", field.transform, null);
		battle.advicePrefab = JourneyHud.AdvicePrefab;
		field.SetActive(false);

		battle.youDiedBack = global::Build.Add<Image>("BattleEndBack", hud.transform);
		battle.youDiedText = global::Build.Text("YouDied", battle.youDiedBack.transform, "you_died");
		battle.victoryText = global::Build.Text("Victory", battle.youDiedBack.transform, "victory");
		battle.youDiedButton = global::Build.Button("BattleLost", battle.youDiedBack.transform, null).gameObject;
		battle.continueButton = global::Build.Button("BattleWon", battle.youDiedBack.transform, null).gameObject;
		battle.youDiedButton.SetActive(false);
		battle.continueButton.SetActive(false);
		battle.youDiedBack.gameObject.SetActive(false);
		return battle;
	}

	/// <summary>The battle's interface groups: the enemy bar and the battle equipment.</summary>
	public static void Join(EventMapController map, BattleController battle)
	{
		foreach (InterfaceType type in new[] { InterfaceType.enemyBar, InterfaceType.battleEquip })
		{
			GameObject group = global::Build.UI(type.ToString(), battle.transform);
			group.AddComponent<CanvasGroup>();
			JourneyHud.Group(map, group, type);
		}
	}
}
