using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a battle instantiates: the item buttons (EquipElement), the effect icons (ActiveEffectElement)
/// and the stun mark, the damage numbers (DamageIconElement), the effects that EffectAnimator spawns,
/// the tooltips, the monster pools, and, by Resources path, the enemies and the backgrounds. Skeletons
/// play placeholder data whose animations raise the events AnimatorController waits for: the hit
/// (damage, shot, boom) and go_idle of an attack, effect and go_idle of an activation, stop of a death.
/// </summary>
public static class BattlePrefabs
{
	public const string Bandit = "EnemyPrefabs/Bandit", Robot = "EnemyPrefabs/Robot", Shrimp = "EnemyPrefabs/Shrimp4.0";
	public const string Desert = "BattleBackgrounds/Desert";

	public static GameObject Equip, Message, StunVisual, Fire, Corrosion, Shock, Stun, Heal;
	public static GameObject EquipTooltip, EffectTooltip, HpTooltip, ArmorTooltip, ShieldTooltip;
	public static GameObject[] Effects, MonsterPools;

	/// <summary>The stats a number or a tooltip line shows, each with its colour and icon.</summary>
	public static DamageEffectIcon[] StatIcons()
	{
		var icons = new List<DamageEffectIcon>();
		foreach (UnitParametrs stat in new[] { UnitParametrs.HpCurrent, UnitParametrs.Armor, UnitParametrs.Shield, UnitParametrs.Damage,
			UnitParametrs.DamageArmor, UnitParametrs.DamageShield, UnitParametrs.DamageNeutral, UnitParametrs.StunTime })
			icons.Add(new DamageEffectIcon { effect = stat, textColor = Color.white, icon = new Sprite { name = stat.ToString() } });
		return icons.ToArray();
	}

	/// <summary>The player's battle skeleton: an attack animation for each kind of weapon.</summary>
	public static SkeletonDataAsset PlayerSkeleton()
	{
		return Fighter("BattlePlayer")
			.Define("attack_hand", 0.8f, "damage", 0.4f, "go_idle", 0.7f)
			.Define("shot", 0.6f, "shot", 0.3f, "go_idle", 0.5f)
			.Define("shot_2", 0.6f, "shot", 0.3f, "go_idle", 0.5f)
			.Define("throw_bombs", 0.8f, "boom", 0.5f, "go_idle", 0.7f)
			.Define("activate", 0.6f, "effect", 0.3f, "go_idle", 0.5f);
	}

	static SkeletonDataAsset Fighter(string name)
	{
		return new SkeletonDataAsset { name = name }.Define("idle", 1f)
			.Define("attack", 0.8f, "damage", 0.4f, "go_idle", 0.7f)
			.Define("damage", 0.4f, "go_idle", 0.3f)
			.Define("death", 1f, "stop", 0.9f);
	}

	/// <summary>A skeleton that starts its animation when it wakes, with the renderer AnimatorController sorts.</summary>
	public static SkeletonAnimation Skeleton(GameObject go, SkeletonDataAsset data, string animation, bool loop)
	{
		go.AddComponent<MeshRenderer>();
		SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
		skeleton.skeletonDataAsset = data;
		skeleton.AnimationName = animation;
		skeleton.loop = loop;
		return skeleton;
	}

	public static void Build()
	{
		Message = EngineHost.BuildPrefab("DamageMessage", go =>
		{
			Rect(go).AddComponent<CanvasGroup>();
			DamageIconElement message = go.AddComponent<DamageIconElement>();
			message.positiveColor = Color.green;
			message.negativeColor = Color.red;
			message.effectIcons = StatIcons();
			global::Build.Fill(message);
		});
		Equip = EngineHost.BuildPrefab("EquipElement", go => EquipElement(go));
		StunVisual = EngineHost.BuildPrefab("StunVisual", go => Skeleton(Rect(go), new SkeletonDataAsset { name = "Stun" }, "animation", true));
		Fire = Icon("FireIcon");
		Corrosion = Icon("CorrosionIcon");
		Shock = Icon("ShockIcon");
		Stun = Icon("StunIcon");
		Heal = Icon("HealIcon");
		Effects = new GameObject[11];
		for (int i = 0; i < Effects.Length; i++)
			Effects[i] = EngineHost.BuildPrefab("Effect" + (EffectAnimation)(i + 1), Effect);
		Tooltips();

		foreach (string enemy in new[] { Bandit, Robot, Shrimp })
			EngineHost.RegisterPrefab(enemy, Enemy(enemy.Substring(enemy.IndexOf('/') + 1)));
		EngineHost.RegisterPrefab(Desert, EngineHost.BuildPrefab("DesertBattle", go =>
		{
			BattleBackground back = Rect(go).AddComponent<BattleBackground>();
			go.AddComponent<Animator>();
			back.charAnchor = global::Build.UI("CharAnchor", go.transform).transform;
			back.oneSideTime = 0.5f;
		}));

		// The pools in the order BattleController.GetMonsterPool reads them: bandits, indians, robots,
		// shrimps, the boss. Every skill set holds an attack item.
		MonsterPools = new[]
		{
			Pool("mob_bandit_1,mob_bandit_2", 0.3f, 0.5f, 0.5f, 0.2f, 0.3f),
			Pool("mob_indian", 0.3f, 0.5f, 0.3f, 0.3f, 0.5f),
			Pool("mob_robot_1,mob_robot_2", 0.4f, 0.6f, 0.5f, 0.5f, 0.3f),
			Pool("mob_shrimp", 0.2f, 0.4f, 0.2f, 0.2f, 0.2f),
			Pool("mob_boss", 0.8f, 1f, 1f, 1f, 1f),
		};
	}

	static GameObject Rect(GameObject go)
	{
		go.AddComponent<RectTransform>();
		return go;
	}

	/// <summary>
	/// An item slot: a click uses the item (its approve button too, the deny button steps back); the
	/// charge counter, the copies counter and the cooldown mark.
	/// </summary>
	static void EquipElement(GameObject go)
	{
		Rect(go).AddComponent<CanvasGroup>();
		EquipElement e = go.AddComponent<EquipElement>();
		e.BackImage = go.AddComponent<Image>();
		e.Button = go.AddComponent<Button>();
		e.Button.onClick.AddListener(e.OnClick);
		e.IconImage = global::Build.Add<Image>("Icon", go.transform);
		e.chargeCounterRoot = global::Build.UI("Charge", go.transform);
		e.chargeCount = global::Build.Text("ChargeCount", e.chargeCounterRoot.transform);
		e.noChargeLabel = global::Build.Text("NoCharge", go.transform).gameObject;
		e.counterRoot = global::Build.UI("Counter", go.transform);
		e.CountLabel = global::Build.Text("Count", e.counterRoot.transform);
		e.counterDisabler = new[] { e.counterRoot };
		e.cooldownImg = global::Build.UI("Cooldown", go.transform);
		e.cooldownProgress = global::Build.Add<Image>("Progress", e.cooldownImg.transform);
		e.CooldownLabel = global::Build.Text("Turns", e.cooldownImg.transform);
		e.approveButton = global::Build.Button("Approve", go.transform, e.OnClick).gameObject;
		e.denyButton = global::Build.Button("Deny", go.transform, e.HideApproveButton).gameObject;
		global::Build.Hover(go, e.ShowTooltip, e.HideTooltip);
		foreach (GameObject hidden in new[] { e.chargeCounterRoot, e.noChargeLabel, e.cooldownImg, e.approveButton, e.denyButton })
			hidden.SetActive(false);
	}

	/// <summary>An effect's icon with the turns it has left.</summary>
	static GameObject Icon(string name)
	{
		return EngineHost.BuildPrefab(name, go =>
		{
			Rect(go).AddComponent<Image>();
			ActiveEffectElement effect = global::Build.Fill(go.AddComponent<ActiveEffectElement>());
			global::Build.Hover(go, effect.ShowTooltip, effect.HideTooltip);
		});
	}

	/// <summary>An effect that EffectAnimator spawns on a side: it plays once, and its flash fades it out.</summary>
	static void Effect(GameObject go)
	{
		Skeleton(Rect(go), new SkeletonDataAsset { name = go.name }.Define("animation", 0.5f), "animation", false);
		go.AddComponent<Light>();
		go.AddComponent<lightScript>();
	}

	static GameObject Enemy(string name)
	{
		return EngineHost.BuildPrefab(name, go =>
		{
			Skeleton(Rect(go), Fighter(name), "idle", true);
			go.AddComponent<AnimatorController>();
		});
	}

	/// <summary>A monster pool: a weaker set of items up to 100 max HP of the player, a stronger one above.</summary>
	static GameObject Pool(string names, float hpMin, float hpMax, float armor, float shield, float first)
	{
		return EngineHost.BuildPrefab("MonsterPool", go =>
		{
			MonsterPool pool = go.AddComponent<MonsterPool>();
			pool.names = names;
			pool.mobHPMultiplyerMin = hpMin;
			pool.mobHPMultiplyerMax = hpMax;
			pool.armorChance = armor;
			pool.shieldChance = shield;
			pool.attackFirstChance = first;
			pool.skillSet.Add(Skills(0, 100, 701, 702));
			pool.skillSet.Add(Skills(101, 10000, 701, 702, 703, 704));
		});
	}

	static EnemySkillSet Skills(int fromHp, int toHp, params int[] equipment)
	{
		var set = new EnemySkillSet { fromCharHP = fromHp, toCharHP = toHp };
		foreach (int id in equipment)
			set.equipList.Add(new UnlockItemAction { EquipmentId = id });
		return set;
	}

	/// <summary>The equipment tooltip (one line an effect), the effect tooltip and the three stat tooltips.</summary>
	static void Tooltips()
	{
		GameObject line = EngineHost.BuildPrefab("TooltipLine", go =>
		{
			TooltipLine l = Rect(go).AddComponent<TooltipLine>();
			l.effectIcons = StatIcons();
			global::Build.Fill(l);
		});
		EquipTooltip = EngineHost.BuildPrefab("EquipmentTooltip", go =>
		{
			EquipmentTooltip tip = Rect(go).AddComponent<EquipmentTooltip>();
			tip.effectLineRef = line;
			tip.positive = Color.green;
			tip.negative = Color.red;
			global::Build.Fill(tip);
			tip.bottomObjects = new[] { tip.usedIn.transform };
			tip.chargeRoot.SetActive(false);
			tip.coolDownRoot.SetActive(false);
			tip.inStock.gameObject.SetActive(false);
		});
		EffectTooltip = EngineHost.BuildPrefab("EffectTooltip", go =>
		{
			ActiveEffectTooltip tip = Rect(go).AddComponent<ActiveEffectTooltip>();
			tip.effectIcons = StatIcons();
			global::Build.Fill(tip);
		});
		HpTooltip = Stat("HpTooltip", "passive_health");
		ArmorTooltip = Stat("ArmorTooltip", "passive_armor");
		ShieldTooltip = Stat("ShieldTooltip", "passive_shield");
	}

	/// <summary>A stat's tooltip: its name, set from the locale table when it starts.</summary>
	static GameObject Stat(string name, string key)
	{
		return EngineHost.BuildPrefab(name, go => global::Build.Add<Text>("Text", Rect(go).transform).gameObject.AddComponent<TextLocale>().textKey = key);
	}
}
