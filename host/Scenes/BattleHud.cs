using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle HUD of the GlobalMap scene, under the dialog HUD: BattleController on the battle window
/// (hidden with the other BattleObjects until HudDialogController.OpenBattleWindow) with the
/// background holder, the two sides (the player's battle skeleton and the enemy's anchor, each with
/// its stun spot, effect animator and damage numbers), the enemy bar (stats, avatar, effect icons,
/// tooltip, the weapon advice), the item slots with their pages and their number keys
/// (InputKeysController), and the death and victory screen whose buttons end the battle. Its prefabs
/// are BattlePrefabs.
/// </summary>
public static class BattleHud
{
	public static BattleController Build(HudDialogController hud, Transform canvas, RectTransform traveller)
	{
		GameObject field = global::Build.UI("BattleField", hud.transform);
		hud.BattleObjects = new[] { field };
		BattleController battle = field.AddComponent<BattleController>();
		battle.player.PlayerTransform = traveller;
		battle.monsterPoolPrefabs = BattlePrefabs.MonsterPools;
		battle.EquipRef = BattlePrefabs.Equip;
		battle.fireEffectPrefab = BattlePrefabs.Fire;
		battle.corrosEffectPrefab = BattlePrefabs.Corrosion;
		battle.shockEffectPrefab = BattlePrefabs.Shock;
		battle.stunEffectPrefab = BattlePrefabs.Stun;
		battle.healEffectPrefab = BattlePrefabs.Heal;
		battle.stunVisualEffect = BattlePrefabs.StunVisual;
		battle.advicePrefab = JourneyHud.AdvicePrefab;
		battle.activeCharSortingLayer = 2;
		battle.passiveCharSortingLayer = 1;
		battle.backgroundHolder = global::Build.UI("Background", field.transform).transform;
		battle.CharRoot = global::Build.UI("CharRoot", field.transform).transform;
		battle.PlayerSpriteAnchor = Side(battle.CharRoot, "Player", out battle.playerStunEffectSpot, out battle.playerEffectAnimator, out battle.playerMessage);
		battle.EnemuSpriteAnchor = Side(battle.CharRoot, "Enemy", out battle.enemyStunEffectSpot, out battle.enemyEffectAnimator, out battle.enemyMessage);
		PlayerSkeleton(battle);
		battle.playerEffectRoot = global::Build.UI("PlayerEffects", field.transform).transform;
		EnemyBar(battle, Group(field, InterfaceType.enemyBar));
		Transform equip = Group(field, InterfaceType.battleEquip);
		battle.PlayerEquipRoot = global::Build.UI("PlayerEquipRoot", equip).transform;
		battle.invTabs = JourneyHud.Tabs(equip, battle.SetActiveTab);
		global::Build.Button("NextTab", equip, battle.NextTab);
		field.SetActive(false);
		BattleEnd(hud, battle);
		global::Build.Add<InputKeysController>("InputKeysController", canvas);
		return battle;
	}

	static Transform Group(GameObject field, InterfaceType type)
	{
		GameObject group = global::Build.UI(type.ToString(), field.transform);
		group.AddComponent<CanvasGroup>();
		return group.transform;
	}

	/// <summary>A side's anchor with its stun spot, the effects spawned on it and its damage numbers.</summary>
	static Transform Side(Transform root, string name, out Transform stunSpot, out EffectAnimator effects, out DamagePopup message)
	{
		Transform anchor = global::Build.UI(name + "Anchor", root).transform;
		stunSpot = global::Build.UI("StunSpot", anchor).transform;
		effects = global::Build.Add<EffectAnimator>("Effects", anchor);
		for (int i = 0; i < BattlePrefabs.Effects.Length; i++)
			typeof(EffectAnimator).GetField("eff" + (EffectAnimation)(i + 1)).SetValue(effects, BattlePrefabs.Effects[i]);
		message = global::Build.Add<DamagePopup>("Damage", anchor);
		message.damagePrefab = BattlePrefabs.Message;
		message.disappearTime = 2f;
		message.disappearHeight = 150f;
		message.minimalPause = 0.5f;
		global::Build.Fill(message);
		return anchor;
	}

	/// <summary>The player's battle skeleton, with its sounds and the weapon it holds.</summary>
	static void PlayerSkeleton(BattleController battle)
	{
		GameObject player = global::Build.UI("BattlePlayer", battle.PlayerSpriteAnchor);
		BattlePrefabs.Skeleton(player, BattlePrefabs.PlayerSkeleton(), "idle", true);
		player.AddComponent<AudioSource>();
		global::Build.Fill(player.AddComponent<MainCharBattleSound>());
		battle.playerAnimator = player.AddComponent<AnimatorController>();
		player.AddComponent<Spine.Unity.Modules.SpriteAttacher>();
		battle.weaponAttacher = player.AddComponent<WeaponAttacher>();
	}

	/// <summary>The enemy's avatar, stats, effect icons, hidden item slots, tooltip and the weapon advice.</summary>
	static void EnemyBar(BattleController battle, Transform bar)
	{
		battle.enemyAvatar = global::Build.Add<Image>("EnemyAvatar", bar);
		battle.monsterName = global::Build.Text("MonsterName", bar);
		battle.NpcHp = global::Build.Add<Image>("NpcHp", bar);
		battle.NpcHpLabel = global::Build.Text("NpcHpLabel", bar);
		battle.NpcArmorIcon = global::Build.UI("NpcArmor", bar);
		battle.NpcArmorLabel = global::Build.Text("NpcArmorLabel", battle.NpcArmorIcon.transform);
		battle.NpcShieldIcon = global::Build.UI("NpcShield", bar);
		battle.NpcShieldLabel = global::Build.Text("NpcShieldLabel", battle.NpcShieldIcon.transform);
		battle.enemyEffectRoot = global::Build.UI("EnemyEffects", bar).transform;
		battle.EnemuEquipRoot = global::Build.UI("EnemyEquipRoot", bar).transform;
		EnemyTooltip tooltip = global::Build.Add<EnemyTooltip>("EnemyTooltip", bar);
		tooltip.equipTooltipRef = BattlePrefabs.EquipTooltip;
		battle.enemyTooltip = global::Build.Fill(tooltip);
		battle.enemyAdviceButton = global::Build.Button("EnemyAdvice", bar, battle.ShowWeaponAdvice);
	}

	/// <summary>The death and victory screen: its buttons take the battle's loss and win exits.</summary>
	static void BattleEnd(HudDialogController hud, BattleController battle)
	{
		battle.youDiedBack = global::Build.Add<Image>("BattleEndBack", hud.transform);
		battle.winSprite = new Sprite { name = "victory" };
		battle.lostSprite = new Sprite { name = "you_died" };
		battle.youDiedText = global::Build.Text("YouDied", battle.youDiedBack.transform, "you_died");
		battle.victoryText = global::Build.Text("Victory", battle.youDiedBack.transform, "victory");
		battle.youDiedButton = global::Build.Button("BattleLost", battle.youDiedBack.transform, battle.CallBattleFail).gameObject;
		battle.continueButton = global::Build.Button("BattleWon", battle.youDiedBack.transform, battle.ThrowVictory).gameObject;
		battle.youDiedButton.SetActive(false);
		battle.continueButton.SetActive(false);
		battle.youDiedBack.gameObject.SetActive(false);
	}

	/// <summary>
	/// The battle's interface groups (the enemy bar and the battle equipment), and the tooltips of the
	/// battle: items, effects and the stats of either side.
	/// </summary>
	public static void Join(EventMapController map, BattleController battle)
	{
		foreach (InterfaceType type in new[] { InterfaceType.enemyBar, InterfaceType.battleEquip })
			JourneyHud.Group(map, battle.transform.Find(type.ToString()).gameObject, type);
		tooltipcontroller tips = map.tooltipController;
		tips.equipTooltipReference = BattlePrefabs.EquipTooltip;
		tips.effectTooltipReference = BattlePrefabs.EffectTooltip;
		tips.hpTooltip = BattlePrefabs.HpTooltip;
		tips.armorTooltip = BattlePrefabs.ArmorTooltip;
		tips.shieldTooltip = BattlePrefabs.ShieldTooltip;
		tips.hpEanchor = (RectTransform)battle.NpcHp.transform;
		tips.arEanchor = (RectTransform)battle.NpcArmorIcon.transform;
		tips.shEanchor = (RectTransform)battle.NpcShieldIcon.transform;
		tips.hpPanchor = (RectTransform)map.HpBar.transform;
		tips.arPanchor = (RectTransform)map.armorIcon.transform;
		tips.shPanchor = (RectTransform)map.shieldIcon.transform;
	}
}
