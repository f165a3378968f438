using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The journey's HUD on the GlobalMap scene, one part a function: the stats panel, the travel
/// buttons, the journey inventory, the pop-ups, the death screen, the fist and truth marks, the
/// checkpoint map and the sounds; and the prefabs they instantiate. Each part adds its interface
/// group (InterfaceElement) to the map's list, as DialogHud and BattleHud do for theirs.
/// </summary>
public static class JourneyHud
{
	public static GameObject ItemPrefab;
	public static GameObject CharacterPrefab;
	public static GameObject CasePrefab;
	public static GameObject IntroTextPrefab;
	public static GameObject MessagePrefab;
	public static GameObject CheckpointPrefab;
	/// <summary>A hint that rises and fades (AdvicePopup), for the battle's and the minigame's advice.</summary>
	public static GameObject AdvicePrefab;
	public static GameObject ScrapHint, GadgetHint, EquipHint;

	/// <summary>The personality resources that set the moving replica, and the truth resource.</summary>
	public const int AngryResource = 172, CleverResource = 174, FriendlyResource = 175, TruthResource = 514;
	/// <summary>The character resources the map lists (with a count of zero) from the start.</summary>
	public static readonly int[] CharacterIds = { 172, 174, 175 };

	public static void Build(EventMapController map, Transform canvas)
	{
		map.tooltipController = global::Build.Add<tooltipcontroller>("Tooltips", canvas);
		map.newGamePrefab = IntroTextPrefab;
		Stats(map, canvas);
		TravelButtons(map, canvas);
		Inventory(map, canvas);
		Popups(map, canvas);
		DeathScreen(map, canvas);
		Marks(map, canvas);
		Checkpoints(map, canvas);
		Sounds(map, canvas);
		Developer(canvas);
		Tooltips(map);
	}

	public static void Group(EventMapController map, GameObject obj, InterfaceType type)
	{
		map.interfaceGroups.Add(new InterfaceElement { obj = obj, type = type });
	}

	static GameObject Panel(EventMapController map, string name, Transform parent, InterfaceType type)
	{
		GameObject panel = global::Build.UI(name, parent);
		panel.AddComponent<CanvasGroup>();
		Group(map, panel, type);
		return panel;
	}

	/// <summary>Moves, HP, armor, shield and scrap; the pointer over a stat shows its tooltip.</summary>
	static void Stats(EventMapController map, Transform canvas)
	{
		Transform bar = Panel(map, "PlayerBar", canvas, InterfaceType.playerBar).transform;
		map.MovementImage = global::Build.Add<Image>("Moves", bar);
		map.MovementLabel = global::Build.Text("MovesLabel", bar);
		map.GoldLabel = global::Build.Text("ScrapLabel", bar);
		map.HpBar = global::Build.Add<Image>("Hp", bar);
		map.HpLabel = global::Build.Text("HpLabel", bar);
		map.armorIcon = global::Build.UI("ArmorIcon", bar);
		map.armorLabel = global::Build.Text("ArmorLabel", map.armorIcon.transform);
		map.shieldIcon = global::Build.UI("ShieldIcon", bar);
		map.shieldLabel = global::Build.Text("ShieldLabel", map.shieldIcon.transform);
		tooltipcontroller tips = map.tooltipController;
		global::Build.Hover(map.HpBar.gameObject, () => tips.ShowHealthTooltip(false), tips.HideTooltip);
		global::Build.Hover(map.armorIcon, () => tips.ShowArmorTooltip(false), tips.HideTooltip);
		global::Build.Hover(map.shieldIcon, () => tips.ShowSheildTooltip(false), tips.HideTooltip);
		global::Build.Hover(map.GoldLabel.gameObject, tips.ShowScrapTooltip, tips.HideTooltip);
	}

	/// <summary>The next-stop and home buttons, the idle advice, the mobile menu button and the fade.</summary>
	static void TravelButtons(EventMapController map, Transform canvas)
	{
		map.scrollerArea = global::Build.UI("ScrollerArea", canvas);
		map.nextNodeButton = global::Build.Button("NextNode", canvas, map.OnNextNodeButtonClick).gameObject;
		map.nextNodeButton.SetActive(false);
		Transform home = Panel(map, "HomeGroup", canvas, InterfaceType.homeButton).transform;
		map.HomeButton = global::Build.Button("Home", home, map.TeleportToBase).gameObject;
		map.HomeButton.SetActive(false);
		map.adviceMessage = global::Build.Text("Advice", canvas, "advice_next_node").transform;
		map.adviceMessage.gameObject.AddComponent<CanvasGroup>();
		map.adviceMessage.gameObject.SetActive(false);
		map.timeToShowAdvice = 10f;
		global::Build.Button("MobileMenu", canvas, map.ShowMobileMenu);
		Panel(map, "BackgroundBlocker", canvas, InterfaceType.backgroundBlocker);
		map.fadeBack = global::Build.Add<Image>("FadeBack", canvas);
		map.fadeBack.color = new Color(0, 0, 0, 0);
		map.fadeBack.raycastTarget = false;
	}

	/// <summary>
	/// The bag: equipment (paged by InventoryTabs), special items, characters and resources (shown by
	/// the resource button), the delete button and the new-item light.
	/// </summary>
	static void Inventory(EventMapController map, Transform canvas)
	{
		GameObject inventory = Panel(map, "Inventory", canvas, InterfaceType.inventory);
		map.InventoryDisabler = inventory.GetComponent<CanvasGroup>();
		map.EquipRoot = global::Build.UI("EquipRoot", inventory.transform).transform;
		map.invTabs = Tabs(inventory.transform, map.SetActiveTab);
		global::Build.Button("Delete", inventory.transform, map.OnDeleteButtonClick);
		global::Build.Button("Resources", inventory.transform, map.ResourceButton);
		map.inventoryDiod = global::Build.Add<ParticleSystem>("InventoryDiod", inventory.transform);

		GameObject special = global::Build.UI("Special", canvas);
		map.SpecialDisabler = special.AddComponent<CanvasGroup>();
		map.SpecialRoot = global::Build.UI("SpecialRoot", special.transform).transform;
		global::Build.Hover(special, map.tooltipController.ShowGadgetTooltip, map.tooltipController.HideTooltip);
		map.CharacterRoot = global::Build.UI("CharacterRoot", Panel(map, "Characters", canvas, InterfaceType.charStats).transform).transform;
		map.ResourceRoot = global::Build.UI("ResourceRoot", Panel(map, "ResInventory", canvas, InterfaceType.resInventory).transform).transform;
		map.ResourceRoot.gameObject.SetActive(false);

		map.InventaryRef = ItemPrefab;
		map.CharacterRef = CharacterPrefab;
		map.CaseRef = CasePrefab;
		map.characterIDs = CharacterIds;
		map.Player.Items.angryResID = AngryResource;
		map.Player.Items.cleverResID = CleverResource;
		map.Player.Items.friendlyResID = FriendlyResource;
	}

	/// <summary>Three tabs, each a button with its label and its highlight; a click shows that page.</summary>
	public static InventoryTabs Tabs(Transform parent, UnityEngine.Events.UnityAction<int> show)
	{
		InventoryTabs tabs = global::Build.Add<InventoryTabs>("Tabs", parent);
		tabs.activeTextColor = Color.white;
		tabs.passiveTextColor = new Color(0.5f, 0.5f, 0.5f);
		var tab = new Transform[3];
		var active = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			int page = i + 1;
			tab[i] = global::Build.Button("Tab" + page, tabs.transform, () => show(page)).transform;
			active[i] = global::Build.UI("Active", tab[i]);
		}
		tabs.tab1 = tab[0];
		tabs.tab2 = tab[1];
		tabs.tab3 = tab[2];
		tabs.tab1Active = active[0];
		tabs.tab2Active = active[1];
		tabs.tab3Active = active[2];
		return tabs;
	}

	/// <summary>The pick-up messages and the traveller's moving replica.</summary>
	static void Popups(EventMapController map, Transform canvas)
	{
		ResourcePopup popup = global::Build.Add<ResourcePopup>("JourneyPopup", canvas);
		popup.damagePrefab = MessagePrefab;
		popup.disappearTime = 2f;
		popup.minimalPause = 0.5f;
		popup.disappearHeight = 150f;
		popup.effectIcons = EffectIcons();
		map.journeyPopup = popup;

		MovementChatting chat = global::Build.Add<MovementChatting>("MovingReplica", map.Player.PlayerTransform);
		chat.angryStrings = new[] { "moving_angry_1", "moving_angry_2" };
		chat.cleverStrings = new[] { "moving_clever_1", "moving_clever_2" };
		chat.friendlyStrings = new[] { "moving_friendly_1", "moving_friendly_2" };
		global::Build.Fill(chat);
		chat.skipButt.gameObject.SetActive(false);
		chat.CharReplicaRoot.localScale = new Vector3(0, 0, 1);
		map.movingReplica = chat;
	}

	public static DamageEffectIcon[] EffectIcons()
	{
		var icons = new List<DamageEffectIcon>();
		foreach (UnitParametrs stat in new[] { UnitParametrs.HpCurrent, UnitParametrs.Armor, UnitParametrs.Shield })
			icons.Add(new DamageEffectIcon { effect = stat, textColor = Color.white, icon = new Sprite { name = stat.ToString() } });
		return icons.ToArray();
	}

	/// <summary>The journey's death screen, whose button starts a new line.</summary>
	static void DeathScreen(EventMapController map, Transform canvas)
	{
		JourneyDeathScript death = global::Build.Add<JourneyDeathScript>("JourneyDeath", canvas);
		death.youDiedBack = global::Build.Add<Image>("YouDiedBack", death.transform);
		death.youDiedText = global::Build.Text("YouDiedText", death.youDiedBack.transform, "you_died");
		death.youDiedButton = global::Build.Button("NewLine", death.youDiedBack.transform, death.OnButtonClick).gameObject;
		death.blocker = global::Build.UI("Blocker", death.transform);
		death.youDiedBack.gameObject.SetActive(false);
		death.youDiedButton.SetActive(false);
		death.blocker.SetActive(false);
		map.journeyDeath = death;
	}

	/// <summary>The fist mark, the truth panel (open once the truth resource is carried) and the
	/// object that follows the traveller.</summary>
	static void Marks(EventMapController map, Transform canvas)
	{
		FistScript fist = global::Build.Add<FistScript>("Fist", canvas);
		fist.tooltip = fist.gameObject.AddComponent<RolloverTooltip>();
		fist.tooltip.type = global::Item.ItemType.Equipment;
		fist.tooltip.tController = map.tooltipController;
		map.fistScript = global::Build.Fill(fist);
		global::Build.Hover(fist.gameObject, fist.tooltip.ShowTooltip, fist.tooltip.HideTooltip);

		TruthElement truth = global::Build.Add<TruthElement>("Truth", canvas);
		truth.truthResourceID = TruthResource;
		truth.blocker = global::Build.UI("Blocker", truth.transform);

		global::Build.Add<PlayerFollowCamera>("TravellerCamera", canvas).playerTransform = map.Player.PlayerTransform;

		// A tap beside a tooltip removes the tooltips.
		TooltipRemover remover = global::Build.Button("TooltipRemover", canvas, null).gameObject.AddComponent<TooltipRemover>();
		remover.img = remover.GetComponent<Image>();
		remover.controller = map.tooltipController;
		remover.rolovers = new[] { fist.tooltip };
		remover.GetComponent<Button>().onClick.AddListener(remover.RemoveTooltips);
	}

	/// <summary>The checkpoint map: a list of the global map's save nodes, hidden until opened.</summary>
	static void Checkpoints(EventMapController map, Transform canvas)
	{
		CheckpointMap checkpoints = global::Build.Add<CheckpointMap>("CheckpointMap", canvas);
		checkpoints.contentHolder = global::Build.UI("Content", checkpoints.transform);
		checkpoints.checkpointPrefab = CheckpointPrefab;
		checkpoints.gameObject.SetActive(false);
		map.checkpointMap = checkpoints;
	}

	static void Sounds(EventMapController map, Transform canvas)
	{
		MusicPlayer music = global::Build.Add<MusicPlayer>("MusicPlayer", canvas);
		music.fadeTime = 2f;
		map.musicPlayer = global::Build.Fill(music);
		map.uiSounds = global::Build.Fill(global::Build.Add<UISoundPlayer>("UISounds", canvas));
	}

	/// <summary>The map's tooltips of cases and requirements, and the hints of the scrap, gadget and
	/// equipment counters at their anchors; the dialogs and the battle add theirs.</summary>
	static void Tooltips(EventMapController map)
	{
		LobbyPrefabs.Make();
		tooltipcontroller tips = map.tooltipController;
		tips.caseTooltipReference = LobbyPrefabs.CaseTooltip;
		tips.requirementTooltipReference = LobbyPrefabs.RequirementTooltip;
		tips.scrapTooltip = ScrapHint;
		tips.gadgetTooltip = GadgetHint;
		tips.equipTuultip = EquipHint;
		tips.scrapAnchor = (RectTransform)map.GoldLabel.transform;
		tips.gadAnchor = (RectTransform)map.SpecialRoot;
		tips.eqAnchor = (RectTransform)map.EquipRoot;
	}

	/// <summary>The developer's overlay: the hotkeys' message (TestingFeatures), the frame rate, and the
	/// small test scripts: a fill, an object drifting left, and the printer's test key (Space), which sets
	/// the text of a printer of its own (beside the dialog's, since a printer that finishes its text goes on
	/// to the HudDialogController above it).</summary>
	static void Developer(Transform canvas)
	{
		TestingFeatures testing = global::Build.Add<TestingFeatures>("TestingFeatures", canvas);
		testing.cg = testing.gameObject.AddComponent<CanvasGroup>();
		testing.cg.alpha = 0f;
		testing.text = global::Build.Text("Message", testing.transform);
		Text fps = global::Build.Text("Fps", testing.transform);
		fps.gameObject.AddComponent<FPSMonitor>().label = fps;
		Image fill = global::Build.Add<Image>("FillTest", testing.transform);
		fill.fillAmount = 0f;
		fill.gameObject.AddComponent<FillTest>().fillTime = 2f;
		global::Build.UI("TestLeft", testing.transform).AddComponent<testleft>();
		Text printed = global::Build.Text("PrinterTest", canvas.GetComponentInChildren<HudDialogController>(true).transform);
		RetroPrinterScript printer = printed.gameObject.AddComponent<RetroPrinterScript>();
		printer.ObjectToUpdate = printed.gameObject;
		printer.TextComponentType = "Text";
		printer.runOnStart = false;
		printer.LetterInterval = 0.02f;
		global::Build.Add<BRTPInputTest>("PrinterTest", testing.transform).text = printed.gameObject;
	}

	/// <summary>
	/// A map object (JourneyObject) beside a stop: its button opens the interactive object of that
	/// id; the bubble, the choice of two items, the locked and the open chest and the drawn item
	/// wait hidden.
	/// </summary>
	public static JourneyObject MapObject(Transform tile, int id, Vector3 at)
	{
		JourneyObject obj = global::Build.Add<JourneyObject>("MapObject" + id, tile);
		obj.transform.localPosition = at;
		obj.interactionDistance = 1f;
		obj.barFromColor = Color.red;
		obj.barToColor = Color.green;
		obj.activateButton = global::Build.Button("Activate", obj.transform, () => obj.LoadJourneyObject(id)).gameObject;
		obj.skipTextButton = global::Build.Button("SkipText", obj.transform, null);
		obj.bubbleTransform = global::Build.UI("Bubble", obj.transform).transform;
		obj.bubbleText = global::Build.Text("BubbleText", obj.bubbleTransform);
		obj.bubbleTextGhost = global::Build.Text("BubbleTextGhost", obj.bubbleTransform);
		obj.choiseRoot = global::Build.UI("Choice", obj.transform);
		obj.leftIcon = global::Build.Button("Left", obj.choiseRoot.transform, obj.LeftClicked).GetComponent<Image>();
		obj.rightIcon = global::Build.Button("Right", obj.choiseRoot.transform, obj.RightClicked).GetComponent<Image>();
		obj.closedChest = global::Build.Button("ClosedChest", obj.transform, obj.OnUnlockClick).gameObject;
		obj.progressBar = global::Build.Add<Image>("Progress", obj.closedChest.transform);
		obj.openedChest = global::Build.Button("OpenedChest", obj.transform, obj.ClickOpenedCase).gameObject;
		obj.resultItem = global::Build.Button("Result", obj.transform, obj.TakeResultItem).GetComponent<Image>();
		global::Build.Hover(obj.leftIcon.gameObject, () => { obj.ShowLeftTooltip(); obj.ScaleLeft(true); }, () => { obj.HideTooltip(); obj.ScaleLeft(false); });
		global::Build.Hover(obj.rightIcon.gameObject, () => { obj.ShowRightTooltip(); obj.ScaleRight(true); }, () => { obj.HideTooltip(); obj.ScaleRight(false); });
		global::Build.Hover(obj.closedChest, obj.ShowRequirementTooltip, obj.HideTooltip);
		global::Build.Hover(obj.resultItem.gameObject, () => obj.ScaleRandomResult(true), () => obj.ScaleRandomResult(false));
		// The name bar (NewObjectHighlighter): nothing in src/ says what opens it, so it stays closed.
		NewObjectHighlighter highlighter = obj.gameObject.AddComponent<NewObjectHighlighter>();
		highlighter.textLine = global::Build.Add<_2dxFX_EnergyBar>("NameBar", obj.transform);
		highlighter.textLine.gameObject.AddComponent<Image>();
		highlighter.textLabel = global::Build.Text("NameLabel", highlighter.textLine.transform);
		highlighter.textLine.gameObject.SetActive(false);
		foreach (GameObject hidden in new[] { obj.activateButton, obj.bubbleTransform.gameObject, obj.choiseRoot,
			obj.closedChest, obj.openedChest, obj.resultItem.gameObject })
			hidden.SetActive(false);
		return obj;
	}

	/// <summary>A prefab that dialogs instantiate on the map (DialogNodeInstantiate): a sand storm.</summary>
	public const string DialogPrefab = "journeyprefabs/sandstorm";

	public static void Prefabs()
	{
		EngineHost.RegisterPrefab(DialogPrefab, EngineHost.BuildPrefab("Sandstorm", go => Rect(go).AddComponent<ParticleSystem>().loop = true));
		ItemPrefab = EngineHost.BuildPrefab("ItemElement", go => Item(go));
		CharacterPrefab = EngineHost.BuildPrefab("CharacterElement", go => Item(go).counterBack = global::Build.Add<Image>("CounterBack", go.transform));
		CasePrefab = EngineHost.BuildPrefab("CaseElement", go =>
		{
			CaseElement element = global::Build.Fill(Rect(go).AddComponent<CaseElement>());
			global::Build.Hover(go, element.ShowTooltip, element.HideTooltip);
		});
		IntroTextPrefab = EngineHost.BuildPrefab("IntroText", go =>
		{
			IntroText intro = Rect(go).AddComponent<IntroText>();
			intro.group = go.AddComponent<CanvasGroup>();
			global::Build.Text("Text", go.transform, "intro_text");
		});
		MessagePrefab = EngineHost.BuildPrefab("JourneyMessage", go =>
		{
			Rect(go).AddComponent<CanvasGroup>();
			DamageIconElement message = go.AddComponent<DamageIconElement>();
			message.positiveColor = Color.green;
			message.negativeColor = Color.red;
			message.effectIcons = EffectIcons();
			global::Build.Fill(message);
		});
		AdvicePrefab = EngineHost.BuildPrefab("Advice", go =>
		{
			Rect(go).AddComponent<CanvasGroup>();
			AdvicePopup advice = go.AddComponent<AdvicePopup>();
			advice.disappearTime = 1f;
			advice.disappearHeight = 100f;
			advice.adviceText = global::Build.Text("Text", go.transform);
		});
		ScrapHint = Hint("ScrapHint", "tooltip_scrap");
		GadgetHint = Hint("GadgetHint", "tooltip_gadgets");
		EquipHint = Hint("EquipHint", "tooltip_equipment");
		CheckpointPrefab = EngineHost.BuildPrefab("Checkpoint", go =>
		{
			CheckpointButtonElement element = global::Build.Fill(Rect(go).AddComponent<CheckpointButtonElement>());
			go.AddComponent<Image>();
			go.AddComponent<Button>().onClick.AddListener(element.OnClick);
			go.GetComponent<Button>().interactable = false;
			foreach (GameObject mark in new[] { element.activeImg, element.flagImg, element.forwardIcon })
				mark.SetActive(false);
		});
	}

	static GameObject Rect(GameObject go)
	{
		go.AddComponent<RectTransform>();
		return go;
	}

	static GameObject Hint(string name, string key)
	{
		return EngineHost.BuildPrefab(name, go => global::Build.Text("Text", Rect(go).transform, key).gameObject.AddComponent<TextLocale>().textKey = key);
	}

	/// <summary>An inventory cell: a click uses it (a heal item heals), its delete button drops it.</summary>
	static ItemElement Item(GameObject go)
	{
		Rect(go).AddComponent<Image>();
		ItemElement element = go.AddComponent<ItemElement>();
		go.AddComponent<Button>().onClick.AddListener(element.OnClick);
		element.expandTime = 0.3f;
		element.deleteButton = global::Build.Button("Delete", go.transform, element.OnDeleteClick).gameObject;
		element.deleteButton.transform.localScale = Vector3.zero;
		element.deleteButton.GetComponent<Button>().interactable = false;
		element.counterDisabler = new[] { global::Build.UI("Counter", go.transform) };
		element.Icon = global::Build.Add<Image>("Icon", go.transform);
		element.Label = global::Build.Text("Count", go.transform);
		global::Build.Fill(element);
		global::Build.Hover(go, element.ShowTooltip, element.HideTooltip);
		foreach (GameObject hidden in new[] { element.chargeCounterRoot, element.noChargeLabel, element.mainRoot, element.specialBack, element.approveButton })
			hidden.SetActive(false);
		element.counterBack = null;
		return element;
	}
}
