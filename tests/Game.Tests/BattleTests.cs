using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Battles, each started as a stop's dialog reaches its battle node in the GlobalMap scene.</summary>
public class BattleTests : TestEngine
{
	const int Medkit = 40, Rifle = 41, Pistol = 38, Club = 701, Stim = 702, Zapper = 703, AcidBomb = 704, Shocker = 705, Fist = 142;
	const int Ambush = 70, RandomRobot = 71, Scouts = 72;

	/// <summary>A new game whose first stop is over, carrying these items.</summary>
	static EventMapController Map(params int[] items)
	{
		EventMapController map = JourneyTests.NewGame();
		JourneyTests.EndStop();
		foreach (int id in items)
			map.Player.Items.AddEquipment(new ItemData(id, Item.ItemType.Equipment, 1));
		return map;
	}

	/// <summary>Starts the dialog as the map starts a stop's, and runs until the first turn has begun.</summary>
	static BattleController Start(int dialog)
	{
		DialogController.Instance.SetDialog(DataBaseManager.GetElement(dialog, DataType.Dialog) as Dialog);
		EngineHost.RunFrames(15);
		return DialogController.Instance.DialogHud.battleController;
	}

	/// <summary>Waits for the player's turn, then clicks the item's slot.</summary>
	static EquipElement Use(BattleController battle, int id)
	{
		EquipElement slot = battle.PlayerEquipments.First(e => e.Equipment.External_id == id);
		Assert.True(EngineHost.RunUntil(() => battle.IsPlayerStep() && slot.Button.interactable));
		slot.Button.onClick.Invoke();
		return slot;
	}

	/// <summary>Waits for the victory screen and clicks its button.</summary>
	static void Win(BattleController battle)
	{
		Assert.True(EngineHost.RunUntil(() => battle.continueButton.activeSelf));
		battle.continueButton.GetComponent<Button>().onClick.Invoke();
		EngineHost.RunFrames(15);
	}

	static float Stat(EventMapController map, UnitParametrs stat)
	{
		return map.Player.Parametrs.GetParametr(stat);
	}

	static Item Held(EventMapController map, int id)
	{
		return map.Player.Items.GetEquipment(id, Item.ItemType.Equipment);
	}

	[Fact]
	public void ScriptedBattleWinsThroughItsWinExitCarryingStatsAndUses()
	{
		EventMapController map = Map(Rifle, AcidBomb);
		map.Player.Parametrs.SetParametr(UnitParametrs.Armor, 3);
		map.Player.Parametrs.SetParametr(UnitParametrs.Shield, 2);
		BattleController battle = Start(Ambush);

		Assert.True(battle.IsRunningBattle() && battle.gameObject.activeInHierarchy);
		Assert.NotNull(Held(map, Pistol));
		Assert.Equal(new[] { Medkit, Rifle, AcidBomb, Pistol }, battle.PlayerEquipments.Select(e => e.Equipment.External_id));
		Assert.Equal(new[] { "30/30", "4", "2" }, new[] { battle.NpcHpLabel.text, battle.NpcArmorLabel.text, battle.NpcShieldLabel.text });
		Assert.Equal("Bandit", battle.enemyTooltip.mobName.text);
		Assert.Equal("Bandit(Clone)", battle.enemyAnimator.name);
		Animator back = battle.backgroundHolder.GetComponentInChildren<BattleBackground>().GetComponent<Animator>();
		Assert.False(map.parallax.gameObject.activeSelf);
		Assert.Equal(0, map.InventoryDisabler.alpha);

		// The pistol: neutral 10 takes the shield, the armor, then 4 HP. The club hits back: 8 through
		// the player's shield 2 and armor 3.
		Use(battle, Pistol);
		Assert.True(EngineHost.RunUntil(() => Stat(map, UnitParametrs.HpCurrent) == 97));
		Assert.Equal(new[] { "26/30", "0", "0" }, new[] { battle.NpcHpLabel.text, battle.NpcArmorLabel.text, battle.NpcShieldLabel.text });
		Assert.Equal("10", battle.enemyMessage.GetComponentInChildren<DamageIconElement>(true).countLabel.text);
		Assert.Equal(new[] { "TriggerRight", "TriggerLeft" }, back.Triggers);
		// The acid bomb (one use) eats 6 HP through no armor and stuns: the bandit skips its turn.
		Use(battle, AcidBomb);
		Assert.Null(Held(map, AcidBomb));
		Assert.NotNull(battle.enemyStunEffectSpot.GetComponentInChildren<SkeletonAnimation>());
		Use(battle, Rifle);
		Assert.Equal(97, Stat(map, UnitParametrs.HpCurrent));
		Assert.Equal(0, map.musicPlayer.track1.volume, 3);
		Assert.Equal(1, map.musicPlayer.battle.volume);
		Assert.Equal("rifle", battle.weaponAttacher.GetComponent<SkeletonRenderer>().skeleton.FindSlot("weapon2").Attachment.Name);
		// The rifle's 10 leaves 10 HP; its burn (5, doubled on HP) kills at the start of the bandit's turn.
		Assert.True(EngineHost.RunUntil(() => battle.continueButton.activeSelf));
		Assert.Equal("0/30", battle.NpcHpLabel.text);
		Assert.Equal(battle.winSprite, battle.youDiedBack.sprite);
		MainCharBattleSound sound = battle.playerAnimator.GetComponent<MainCharBattleSound>();
		Assert.Equal(new[] { sound.pistolAttack, sound.damage, sound.nadeAttack, sound.rifleAttack }, sound.GetComponent<AudioSource>().Played);
		Win(battle);

		Assert.False(battle.IsRunningBattle() || battle.gameObject.activeInHierarchy);
		Assert.True(map.parallax.gameObject.activeSelf);
		Assert.Equal(new[] { 97f, 0, 0, 0 }, new[] { UnitParametrs.HpCurrent, UnitParametrs.Armor, UnitParametrs.Shield, UnitParametrs.StunTime }.Select(s => Stat(map, s)));
		Assert.Null(Held(map, Pistol));
		Assert.Equal(2, ((Equipment)Held(map, Rifle)).GetChargeLevel());
		Assert.True(EngineHost.RunUntil(() => DialogController.Instance.DialogHud.nextReplicaButton.gameObject.activeSelf));
		Assert.Equal(DialogText("d70_n2_f2"), DialogController.Instance.DialogHud.ReplicaLabel.text);
		// The world's music comes back as the battle's fades out.
		EngineHost.RunFrames(90);
		Assert.Equal(1, map.musicPlayer.track1.volume, 2);
		Assert.Equal(0, map.musicPlayer.battle.volume, 1);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RandomBattleRollsTheEnemyFromThePlayersMaxHp()
	{
		EventMapController map = Map();
		map.Player.Parametrs.SetParametr(UnitParametrs.HpMax, 150);
		Random.InitState(1);
		BattleController battle = Start(RandomRobot);

		// The robots' pool: 0.4 to 0.6 of 150, strong x1.5, split between HP, armor and shield; items
		// from the set for above 100 max HP (the acid bomb is only there), an attack item first.
		UnitParametrsData enemy = battle.enemy.Parametrs;
		float[] rolled = { enemy.GetParametr(UnitParametrs.HpMax), enemy.GetParametr(UnitParametrs.Armor), enemy.GetParametr(UnitParametrs.Shield) };
		Assert.InRange(rolled.Sum(), 90, 135);
		Assert.Equal(rolled.Select(v => v.ToString()), new[] { battle.enemyTooltip.HPtext.text, battle.enemyTooltip.ARtext.text, battle.enemyTooltip.SHtext.text });
		Assert.Contains(battle.enemyTooltip.mobName.text, new[] { Language.Get("mob_robot_1"), Language.Get("mob_robot_2") });
		Assert.Equal(new[] { AcidBomb, Club }, battle.enemy.Equip.Select(e => e.EquipmentId));
		Assert.Equal(2, battle.EnemyEquipments.Count);
		Assert.Equal("Robot(Clone)", battle.enemyAnimator.name);
		Assert.Null(Object.FindObjectOfType<MonsterPool>());
		// This roll strikes first: the robot has its turn before the player's.
		Assert.False(battle.IsPlayerStep());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LostBattleTakesTheLossExitOrWithoutOneStartsANewLine()
	{
		EventMapController map = Map();
		map.Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, 5);
		BattleController battle = Start(Ambush);
		Use(battle, Pistol);
		Assert.True(EngineHost.RunUntil(() => battle.youDiedButton.activeSelf));
		Assert.Equal(battle.lostSprite, battle.youDiedBack.sprite);
		Assert.Equal(1, battle.youDiedText.color.a);
		Assert.Contains("Death", StarStoryAnalytics.Instance.sent);
		battle.youDiedButton.GetComponent<Button>().onClick.Invoke();
		Assert.False(battle.IsRunningBattle());
		Assert.Null(Held(map, Pistol));
		Assert.True(EngineHost.RunUntil(() => DialogController.Instance.DialogHud.nextReplicaButton.gameObject.activeSelf));
		Assert.Equal(DialogText("d70_n3_f2"), DialogController.Instance.DialogHud.ReplicaLabel.text);
		JourneyTests.EndStop();

		// The scouts' battle has no loss exit: the scout strikes first, and the death screen's button
		// starts a new line.
		map.Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, 5);
		battle = Start(Scouts);
		Assert.True(EngineHost.RunUntil(() => battle.youDiedButton.activeSelf));
		battle.youDiedButton.GetComponent<Button>().onClick.Invoke();
		Assert.True(SaveController.Instance.CurrentInfo.isNewLine);
		map = JourneyTests.EnterMap(map);
		Assert.Equal(10, map.CurrentNode.Id);
		Assert.Equal(100, Stat(map, UnitParametrs.HpCurrent));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BattleRightAfterAWinKeepsItsOwnWinExit()
	{
		EventMapController map = Map();
		BattleController battle = Start(Scouts);
		Use(battle, Pistol);
		Win(battle);

		// The win exit is the second battle: its enemy has the default look and strikes first.
		Assert.True(battle.IsRunningBattle());
		Assert.Equal("Shrimp4.0(Clone)", battle.enemyAnimator.name);
		Use(battle, Pistol);
		Assert.Equal(86, Stat(map, UnitParametrs.HpCurrent));
		Win(battle);
		Assert.False(battle.IsRunningBattle());
		Assert.True(map.nextNodeButton.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>Fire: shield takes 2 a point, armor 1, the rest doubles on HP. Corrosion: 2 armor a point.
	/// Shock: 2 shield a point, then armor takes 2 a point. Neutral: one for one.</summary>
	[Theory]
	[InlineData(UnitParametrs.Damage, 10, 3, 2, 46, 0, 0)]
	[InlineData(UnitParametrs.Damage, 5, 3, 2, 50, 0, 2)]
	[InlineData(UnitParametrs.DamageArmor, 5, 0, 4, 47, 0, 0)]
	[InlineData(UnitParametrs.DamageArmor, 6, 2, 8, 50, 0, 4)]
	[InlineData(UnitParametrs.DamageShield, 5, 4, 3, 50, 0, 1)]
	[InlineData(UnitParametrs.DamageShield, 10, 4, 3, 48, 0, 0)]
	[InlineData(UnitParametrs.DamageShield, 2, 5, 3, 50, 1, 3)]
	[InlineData(UnitParametrs.DamageNeutral, 10, 3, 2, 45, 0, 0)]
	public void DamageTypesGoThroughShieldAndArmorByTheirOwnRates(UnitParametrs type, int damage, int shield, int armor, int hp, int shieldLeft, int armorLeft)
	{
		var unit = new UnitParametrsData();
		unit.OnLoad(50, armor, shield);
		ActiveEffectsProcessor.ProcessEffect(new ActiveEffect { StatID = type, Delta = damage }, unit, 1, null);
		Assert.Equal(new float[] { hp, armorLeft, shieldLeft }, new[] { UnitParametrs.HpCurrent, UnitParametrs.Armor, UnitParametrs.Shield }.Select(unit.GetParametr));
	}

	[Fact]
	public void CooldownsLimitedUsesAndRechargingShapeThePlayersSlots()
	{
		EventMapController map = Map(Rifle, AcidBomb);
		map.Player.Items.AddEquipment(new ItemData(Shocker, Item.ItemType.Equipment, 2));
		BattleController battle = Start(Ambush);
		battle.enemy.Parametrs.OnLoad(500);
		EquipElement shocker = battle.PlayerEquipments.First(e => e.Equipment.External_id == Shocker);
		Assert.Equal(4, shocker.usesCount);

		// The rifle (cooldown 2) stays locked for one own turn.
		EquipElement rifle = Use(battle, Rifle);
		Assert.True(EngineHost.RunUntil(() => battle.IsPlayerStep() && shocker.Button.interactable));
		Assert.False(rifle.Button.interactable);
		Assert.Equal(1, rifle.stepsToReuse);
		rifle.OnUpdate();
		Assert.False(rifle.Button.interactable);
		// The number keys follow the slots (the pistol first): the shocker is 5 until the acid bomb goes.
		Input.PressKey(KeyCode.Alpha5);
		Assert.True(EngineHost.RunUntil(() => !battle.IsPlayerStep()));
		Assert.Equal("2", shocker.CountLabel.text);
		Assert.True(EngineHost.RunUntil(() => battle.IsPlayerStep() && rifle.Button.interactable));
		Use(battle, AcidBomb);
		// A spent shocker gives way to its fully charged copy; the last charge empties the slot, and
		// the shockers stay in the bag to be recharged.
		Assert.True(EngineHost.RunUntil(() => battle.IsPlayerStep() && shocker.Button.interactable));
		Assert.Equal(4, battle.PlayerEquipRoot.GetComponentsInChildren<EquipElement>().Length);
		Input.PressKey(KeyCode.Alpha4);
		Assert.True(EngineHost.RunUntil(() => shocker.CountLabel.text == "1"));
		Assert.Equal(2, ((Equipment)Held(map, Shocker)).GetChargeLevel());
		Use(battle, Shocker);
		Use(battle, Shocker);
		EngineHost.RunFrame();
		Assert.True(shocker == null);
		Assert.Equal(0, ((Equipment)Held(map, Shocker)).GetChargeLevel());
		Assert.Equal(2, Held(map, Shocker).GetCount());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EnemyPicksWhatItMayUseAndItsHealStaysWithinMaxHp()
	{
		EventMapController map = Map();
		BattleController battle = Start(Ambush);
		UnitParametrsData enemy = battle.enemy.Parametrs;
		enemy.SetParametr(UnitParametrs.HpCurrent, 6);

		// At 20% only the stim may be used: 4 at once and over its next two turns, then a cooldown.
		Use(battle, Medkit);
		Assert.True(EngineHost.RunUntil(() => battle.enemyEffects.Count == 1));
		Assert.Equal("10/30", battle.NpcHpLabel.text);
		Assert.Equal("2", battle.enemyEffects[0].durationText.text);
		// At 14 of 30 the club is locked and the stim cools down: the bandit passes.
		Use(battle, Medkit);
		Assert.True(EngineHost.RunUntil(() => battle.NpcHpLabel.text == "14/30"));
		Assert.Equal(100, Stat(map, UnitParametrs.HpCurrent));
		Use(battle, Medkit);
		// The last tick would pass its max; then, at full HP, the club.
		enemy.SetParametr(UnitParametrs.HpCurrent, 29);
		Assert.True(EngineHost.RunUntil(() => battle.enemyEffects.Count == 0));
		Assert.Equal("30/30", battle.NpcHpLabel.text);
		Assert.True(EngineHost.RunUntil(() => Stat(map, UnitParametrs.HpCurrent) == 92));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void HudPagesTheSlotsAndShowsTooltipsAndTheWeaponAdvice()
	{
		EventMapController map = Map(Rifle, AcidBomb, Shocker, Club, Stim, Zapper, Fist);
		BattleController battle = Start(Ambush);
		EquipElement[] slots = battle.PlayerEquipRoot.GetComponentsInChildren<EquipElement>(true);
		Assert.Equal(8, slots.Length);
		Assert.Equal(7, slots.Count(s => s.gameObject.activeSelf));
		Assert.True(battle.invTabs.tab2.gameObject.activeSelf);
		Button next = battle.transform.Find("battleEquip/NextTab").GetComponent<Button>();
		next.onClick.Invoke();
		EngineHost.RunFrame();
		Assert.Equal(new[] { slots[7] }, slots.Where(s => s.gameObject.activeSelf));
		next.onClick.Invoke();
		EngineHost.RunFrame();
		Assert.True(slots[0].gameObject.activeSelf);

		Transform canvas = map.transform.parent;
		slots[0].ShowSecondStep();
		Assert.True(slots[0].approveButton.activeSelf);
		Assert.Equal(Language.Get("eq_fist"), canvas.GetChild(canvas.childCount - 1).GetComponent<EquipmentTooltip>().name.text);
		Assert.Equal(new[] { "eq_club", "eq_stim" }.Select(Language.Get), battle.enemyTooltip.effectHolder.GetComponentsInChildren<EquipmentTooltip>().Select(t => t.name.text));
		map.tooltipController.ShowHealthTooltip(true);
		EngineHost.RunFrame();
		Assert.Equal(Language.Get("passive_health"), battle.NpcHp.GetComponentInChildren<Text>().text);
		map.tooltipController.ShowArmorTooltip(false);
		Assert.NotNull(map.armorIcon.GetComponentInChildren<TextLocale>(true));

		// The rifle's burn shows its icon on the enemy, with its tooltip.
		Use(battle, Rifle);
		Assert.True(EngineHost.RunUntil(() => battle.enemyEffects.Count == 1));
		battle.enemyEffects[0].ShowTooltip();
		ActiveEffectTooltip effect = canvas.GetComponentInChildren<ActiveEffectTooltip>();
		Assert.Equal(new[] { "+5", Language.Get("active_effect_tooltip_fire_damage"), Language.Get("active_effect_tooltip_turns") + 3 }, new[] { effect.count.text, effect.statName.text, effect.duration.text });

		battle.enemyAdviceButton.onClick.Invoke();
		Assert.Equal(Language.Get("advice_attack_mob"), battle.enemyMessage.GetComponentInChildren<AdvicePopup>().adviceText.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void JourneyPopupShowsALossWithOneMinusAndZeroWithNone()
	{
		EventMapController map = JourneyTests.NewGame();
		map.journeyPopup.PushMessage(UnitParametrs.ScramCurrent, -5);
		map.journeyPopup.PushMessage(UnitParametrs.ScramCurrent, 0);
		Assert.Equal(new[] { "-5", "0" }, map.journeyPopup.GetComponentsInChildren<DamageIconElement>(true).Select(e => e.countLabel.text));
	}

	/// <summary>A hit's flash fades by time at any frame rate and holds in a pause, as does the final cutscene's
	/// long one; an ending screen's particles live out their lifetime after the emission.</summary>
	[Fact]
	public void FlashesFadeByTimeAndParticlesLiveOutTheirLifetime()
	{
		EventMapController map = Map();
		Use(Start(Ambush), Pistol);
		Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<lightScript>() != null));
		lightScript flash = Object.FindObjectOfType<lightScript>();
		EngineHost.RunFrame(0);
		EngineHost.RunFrames(24, 1f / 120);
		Assert.False(flash == null);
		EngineHost.RunFrames(6);
		Assert.True(flash == null);

		map.InstantiatePrefab(EndingPrefabs.EndCutscene, false);
		Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<lightScriptLong>() != null));
		lightScriptLong longFlash = Object.FindObjectOfType<lightScriptLong>();
		EngineHost.RunFrames(36);
		Assert.True(longFlash == null);
		map.InstantiatePrefab(EndingPrefabs.EndingScreen + 801, false);
		EngineHost.RunFrames(75);
		Assert.NotNull(Object.FindObjectOfType<EndingScreen>().GetComponentInChildren<ParticleSystem>());
		Assert.Empty(EngineHost.Exceptions);
	}
}
