/*
 * Drives the journey on the GlobalMap scene. NewGame starts a game from the main menu through the
 * loading scene, EnterMap waits for a fresh map controller, and EndStop clicks the dialog's next
 * button once. Travel moves the traveller to the next stop. EndingTests reuses these four. The
 * tests then check stats, the bag, the autosave (read back from PlayerPrefs through
 * XmlSerializer), the scenery and the interface.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The journey on the map, each job from its start through the GlobalMap scene as the host builds it.</summary>
public class JourneyTests : TestEngine
{
	/// <summary>
	/// Rows of the shipped database: Medkit, Rifle and Pistol are used as equipment, the rest as
	/// resources.
	/// </summary>
	const int Medkit = 40, Rifle = 41, Pistol = 38, Battery = 10, Metal = 11, Key = 13, Resolve = 172;

	/// <summary>A new game as the main menu starts it: OnStartNewGame, LoadingScene, GlobalMap.</summary>
	internal static EventMapController NewGame()
	{
		EngineHost.LoadScene("MainMeny");
		// One frame lets the menu run before the new game starts.
		EngineHost.RunFrame();
		SaveController.Instance.OnStartNewGame();
		return EnterMap(null);
	}

	/// <summary>Runs frames until the map scene's controller has started.</summary>
	internal static EventMapController EnterMap(EventMapController before)
	{
		// A reloaded map can leave the old controller as Instance for some frames, so the caller
		// passes the old one to wait for a new one; null accepts any controller.
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "GlobalMap"
			&& EventMapController.Instance != before && EventMapController.Instance != null));
		return EventMapController.Instance;
	}

	/// <summary>Reads the stop's dialog to its end: its next button (the stop's replica, then the next-stop button).</summary>
	internal static void EndStop()
	{
		Button next = DialogController.Instance.DialogHud.nextReplicaButton;
		// activeInHierarchy also needs the button's parents to be active, so this waits until the
		// dialog is actually on screen.
		Assert.True(EngineHost.RunUntil(() => next.gameObject.activeInHierarchy));
		next.onClick.Invoke();
		EngineHost.RunFrame();
	}

	/// <summary>The next-stop button, then frames until the traveller has reached the next stop.</summary>
	internal static void Travel(EventMapController map)
	{
		MapNode from = map.CurrentNode;
		Click(map.nextNodeButton);
		// Returns as soon as the node changes; the new stop's dialog may not have appeared yet.
		Assert.True(EngineHost.RunUntil(() => map.CurrentNode != from));
	}

	static void Click(GameObject go)
	{
		go.GetComponent<Button>().onClick.Invoke();
	}

	static float Stat(EventMapController map, UnitParametrs stat)
	{
		return map.Player.Parametrs.GetParametr(stat);
	}

	static PlayerSaveInfo Autosave()
	{
		// PlayerPrefs gives an empty string when no autosave was stored, and deserializing that
		// throws.
		return (PlayerSaveInfo)new XmlSerializer(typeof(PlayerSaveInfo)).Deserialize(new StringReader(PlayerPrefs.GetString("autosave")));
	}

	static int Count(EventMapController map, int id, Item.ItemType type)
	{
		Item item = map.Player.Items.GetEquipment(id, type);
		return item == null ? 0 : item.GetCount();
	}

	[Fact]
	public void NewGameReachesTheFirstStopAndStartsItsDialog()
	{
		EventMapController map = NewGame();

		Assert.Equal("spaceparallax(Clone)", map.parallax.name);
		Assert.True(map.journeyCharAnimator.spaceshipAnimator.gameObject.activeSelf);
		Assert.Equal(0, map.CurrentNode.Id);
		// A new game starts at stop 0 with 9 moves, 100 HP, two medkits and nine saved interface
		// states.
		Assert.Equal(9, Stat(map, UnitParametrs.MovesCurrent));
		Assert.Equal(100, Stat(map, UnitParametrs.HpCurrent));
		Assert.Equal(2, Count(map, Medkit, Item.ItemType.Equipment));
		Assert.Equal(Scenery.StartDialog, DialogController.Instance.CurrentDialog.Id);
		Assert.NotNull(map.tooltipController.GetComponentInChildren<IntroText>());
		Assert.Equal(9, SaveController.Instance.CurrentInfo.ifaceStates.Count);

		HudDialogController hud = DialogController.Instance.DialogHud;
		EngineHost.RunFrames(5);
		// The label is passed first, so it must be a non-empty beginning of the full line: the
		// line is still being typed after five frames.
		Assert.StartsWith(hud.CharReplicaLabel.text, DialogText("d1_f2"));
		Assert.NotEmpty(hud.CharReplicaLabel.text);
		Assert.True(EngineHost.RunUntil(() => hud.nextReplicaButton.gameObject.activeSelf));
		Assert.Equal(DialogText("d1_n1_f2"), hud.ReplicaLabel.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NextStopButtonTakesTheTravellerAlongTheRouteWhileTheMapScrolls()
	{
		EventMapController map = NewGame();
		EndStop();
		IntroText intro = map.tooltipController.GetComponentInChildren<IntroText>();
		Transform traveller = map.Player.PlayerTransform;

		Click(map.nextNodeButton);
		// Twenty frames into the trip, the button is hidden, the spline is moving and the camera
		// follows the traveller.
		EngineHost.RunFrames(20);
		Assert.False(map.nextNodeButton.activeSelf);
		Assert.True(traveller.GetComponent<SplineInterpolator>().IsMoving);
		Assert.Equal(traveller.position, Object.FindObjectOfType<PlayerFollowCamera>().transform.position);
		float scrolled = -map.parallax.trajectoryLayer.layerRoot.transform.position.x;
		// Stops lie two Steps apart, so mid-trip the route layer has scrolled between 1 and
		// 2·Step−1.
		Assert.InRange(scrolled, 1, Scenery.Step * 2 - 1);
		// Layer 0 moves at half the route layer's scroll, compared to one decimal: a route at −100
		// puts layer 0 at −50.
		Assert.Equal(-scrolled / 2, map.parallax.layers[0].layerRoot.transform.position.x, 1);

		Assert.True(EngineHost.RunUntil(() => map.CurrentNode.Id == 1));
		// Arriving costs one move (9 to 8), sets save point 1, leaves the route exactly two Steps
		// along, and destroys the intro text.
		Assert.Equal(8, Stat(map, UnitParametrs.MovesCurrent));
		Assert.Equal(1, map.LastSavePoint);
		Assert.Equal(-Scenery.Step * 2, map.parallax.trajectoryLayer.layerRoot.transform.position.x);
		Assert.Equal(map.CurrentNode.transform.position, traveller.position);
		Assert.Equal(Scenery.SecondDialog, DialogController.Instance.CurrentDialog.Id);
		Assert.True(intro == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FinishedStopShowsTheNextStopButtonAndAutosaves()
	{
		EventMapController map = NewGame();
		EndStop();

		Assert.True(map.nextNodeButton.activeSelf);
		// Home stays hidden while the base has not been found.
		Assert.False(map.HomeButton.activeSelf);
		Assert.False(map.adviceMessage.gameObject.activeSelf);
		// The wait turns timeToShowAdvice seconds into frames at 30 a second, with two to spare: 2
		// seconds wait 62 frames.
		EngineHost.RunFrames((int)(map.timeToShowAdvice * 30) + 2);
		Assert.True(map.adviceMessage.gameObject.activeSelf);
		PlayerSaveInfo save = Autosave();
		Assert.Equal("journeyparallaxprefab/spaceparallax", save.parallaxPrefab);
		Assert.Equal("spaceRoute0", save.parallaxState.trajectoryState.holderTileMapping[0]);
		// The autosave is written at the end of the stop's dialog, before any travel, so it still
		// holds 9 moves.
		Assert.Equal(9, save.UnitParametrs.Single(p => p.Parametrs == UnitParametrs.MovesCurrent).Value);
		Assert.Equal(2, save.TravelItems.Single(i => i.ItemId == Medkit).Count);
		Assert.Equal(SceneToLoad.globalMap, save.toLoad);
		// A screenshot is written next to the save, and the save appears in GetAllSaves.
		Assert.True(File.Exists(Path.Combine(persistentPath, "autosave.png")));
		Assert.Contains("autosave", SaveController.Instance.GetAllSaves());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ResumedAutosaveRestoresStatsItemsSceneryAndInterface()
	{
		EventMapController map = NewGame();
		EndStop();
		Travel(map);
		map.Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, 70);
		map.Player.Items.AddEquipment(new ItemData(Rifle, Item.ItemType.Equipment, 1));
		map.Player.Items.AddEquipment(new ItemData(JourneyHud.TruthResource, Item.ItemType.Resource, 1));
		// The inventory is hidden both on the map and in the saved interface states, and the
		// following EndStop writes the autosave.
		map.SwitchUIElement(InterfaceType.inventory, false);
		SaveController.Instance.SetInterfaceState(InterfaceType.inventory, false);
		EndStop();

		SaveController.Instance.Load("autosave");
		// The old controller is passed so that the map found is the one Load builds.
		map = EnterMap(map);
		Assert.Equal(70, Stat(map, UnitParametrs.HpCurrent));
		Assert.Equal(10, Stat(map, UnitParametrs.MovesCurrent));
		Assert.Equal(1, Count(map, Rifle, Item.ItemType.Equipment));
		Assert.Equal(1, map.CurrentNode.Id);
		Assert.Equal(-Scenery.Step * 2, map.parallax.trajectoryLayer.layerRoot.transform.position.x);
		Assert.Equal(map.CurrentNode.transform.position, map.Player.PlayerTransform.position);
		Assert.True(map.nextNodeButton.activeSelf);
		Assert.False(DialogController.Instance.DialogHud.DialogRoot.activeSelf);
		// The hidden inventory comes back hidden, and the truth element is unblocked because the
		// truth resource is held.
		Assert.Equal(0, map.InventoryDisabler.alpha);
		Assert.False(Object.FindObjectOfType<TruthElement>().blocker.activeSelf);

		// Saving from the pause menu names the save after the stop.
		Input.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Click(GameObject.Find("Canvas/EscapeMenu(Clone)/KrevetRoot/SaveGame"));
		EngineHost.RunFrame();
		Click(GameObject.Find("SaveScreen/Slot1"));
		// The name field of the picked slot starts with the stop's localized name and a space.
		Assert.StartsWith(Language.Get("node_dunes") + " ", GameObject.Find("SaveScreen").GetComponent<SaveGameScreen>().input.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ReturnFromTheBaseAppliesPassiveEffectsAndRefillsHp()
	{
		EventMapController map = NewGame();
		EndStop();
		map.Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, 40);
		map.Player.Parametrs.SetParametr(UnitParametrs.Armor, 5);
		// Stores the map's state first, so that the reload below restores stop 0 with 40 HP and 5
		// armor.
		SaveController.Instance.SaveMap();

		// What going home and then the base's exit (JourneyGate.ForwardPressed) leave: the map saved,
		// and passive effect 1, which gives 20 max HP.
		PlayerSaveInfo info = SaveController.Instance.CurrentInfo;
		info.fromBase = true;
		info.PassiveEffects.Add(1);
		SceneController.Instance.sceneToLoad = SceneToLoad.globalMap;
		SceneManager.LoadScene("LoadingScene");
		map = EnterMap(map);
		// Max HP rises from 100 to 120. HP is refilled to the new maximum rather than staying at
		// 40, armor stays 5, and fromBase is cleared.
		Assert.Equal(120, Stat(map, UnitParametrs.HpMax));
		Assert.Equal(120, Stat(map, UnitParametrs.HpCurrent));
		Assert.Equal(5, Stat(map, UnitParametrs.Armor));
		Assert.False(info.fromBase);
		Assert.Equal(0, map.CurrentNode.Id);
		Assert.True(map.nextNodeButton.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SceneryChangeMidJourneySwitchesTheTravellerToWalking()
	{
		EventMapController map = NewGame();
		JourneyCharAnimator traveller = map.journeyCharAnimator;
		// The swap is made while the dialog is open, which the checks below rely on.
		Assert.True(EngineHost.RunUntil(() => DialogController.Instance.DialogHud.DialogRoot.activeSelf));
		map.FadeToNewParallax(Scenery.Desert);
		// The fade blocks input while the scenery changes, and 85 frames later it is clear again.
		Assert.True(map.fadeBack.raycastTarget);
		EngineHost.RunFrames(45);

		Assert.Equal("desertparallax(Clone)", map.parallax.name);
		Assert.True(traveller.walkingAnimation.gameObject.activeSelf);
		Assert.False(traveller.spaceshipAnimator.gameObject.activeSelf);
		// On the desert the traveller walks: the spaceship is hidden, the walking sprite has scale
		// 45 on the GameObject layer, and steps sound on sand.
		Assert.Equal(45, traveller.walkingAnimation.transform.localScale.x);
		Assert.Equal(traveller.stepsSand, traveller.aSource.clip);
		Assert.Equal(LayerMask.NameToLayer("GameObject"), traveller.walkingAnimation.gameObject.layer);
		EngineHost.RunFrames(40);
		Assert.False(map.fadeBack.raycastTarget);
		Assert.Equal(0, map.fadeBack.color.a);

		// The dialog was open at the swap: the next-stop button starts the new point's dialog in place,
		// and the autosave after the dialog is skipped once.
		Assert.Equal(0, map.CurrentNode.Id);
		EndStop();
		Assert.False(PlayerPrefs.HasKey("autosave"));
		Click(map.nextNodeButton);
		// Stop 20 is reached within the click, without waiting for a trip, and it costs one move.
		Assert.Equal(20, map.CurrentNode.Id);
		Assert.Equal(8, Stat(map, UnitParametrs.MovesCurrent));
		EndStop();
		// The autosave after the next dialog records the desert scenery.
		Assert.Equal(Scenery.Desert, Autosave().parallaxPrefab);

		// On foot: the walk starts and stops with the travel.
		Click(map.nextNodeButton);
		EngineHost.RunFrames(30);
		Assert.Equal("walk", traveller.walkingAnimation.state.GetCurrent(0).Animation.Name);
		Assert.True(EngineHost.RunUntil(() => map.CurrentNode.Id == 21));
		Assert.Equal("walk_to_idle", traveller.walkingAnimation.state.GetCurrent(0).Animation.Name);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void HudShowsStatsAndTheBagListsUsesAndDropsItems()
	{
		EventMapController map = NewGame();
		map.Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, 50);
		map.Player.Parametrs.SetParametr(UnitParametrs.Armor, 5);
		foreach (int id in new[] { Battery, 513 })
			map.Player.Items.AddEquipment(new ItemData(id, Item.ItemType.Resource, 1));
		EngineHost.RunFrame();

		Assert.Equal("9/10", map.MovementLabel.text);
		Assert.Equal("50/100", map.HpLabel.text);
		Assert.Equal(0.575f, map.HpBar.fillAmount, 3);
		Assert.Equal("10", map.GoldLabel.text);
		Assert.True(map.armorIcon.activeSelf);
		Assert.Equal("5", map.armorLabel.text);
		Assert.False(map.shieldIcon.activeSelf);
		ItemElement medkit = map.EquipRoot.GetComponentInChildren<ItemElement>();
		Assert.Equal(Medkit, medkit.Item.GetId());
		// The character root shows three items, and resource 513 goes to the special root.
		Assert.Equal(3, map.CharacterRoot.GetComponentsInChildren<ItemElement>().Length);
		Assert.Equal(513, map.SpecialRoot.GetComponentInChildren<ItemElement>().Item.GetId());
		// The battery is the only resource element, counting inactive ones.
		ItemElement battery = map.ResourceRoot.GetComponentsInChildren<ItemElement>(true).Single();

		// A heal item heals with one copy; the delete button drops a resource.
		Click(medkit.gameObject);
		EngineHost.RunFrame();
		// One medkit heals 50 HP to 80, the stack drops from 2 to 1, and a popup icon appears.
		Assert.Equal(80, Stat(map, UnitParametrs.HpCurrent));
		Assert.Equal("1", medkit.Label.text);
		Assert.NotNull(map.journeyPopup.GetComponentInChildren<DamageIconElement>(true));
		// The Resources tab, then delete mode; the delete buttons become usable within 15 frames.
		Click(map.InventoryDisabler.transform.Find("Resources").gameObject);
		Click(map.InventoryDisabler.transform.Find("Delete").gameObject);
		EngineHost.RunFrames(15);
		Assert.True(battery.deleteButton.GetComponent<Button>().interactable);
		Click(battery.deleteButton);
		EngineHost.RunFrame();
		Assert.Equal(0, Count(map, Battery, Item.ItemType.Resource));
		Assert.True(battery == null);

		// A case taken on the journey goes to the bag.
		map.AddCase(DataBaseManager.GetElement(2, DataType.Cases) as Case);
		// The case goes into the save's case list, and a case element appears among the resources.
		Assert.Contains(2, SaveController.Instance.CurrentInfo.cases);
		Assert.NotNull(map.ResourceRoot.GetComponentInChildren<CaseElement>(true));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>The host's hover input: the pointer over a bag item shows its tooltip with the item's
	/// name, and moving it off the item hides the tooltip.</summary>
	[Fact]
	public void HoveringABagItemShowsItsTooltipAndLeavingHidesIt()
	{
		EventMapController map = NewGame();
		ItemElement medkit = map.EquipRoot.GetComponentInChildren<ItemElement>();
		int wait = 0;
		// Perform takes a hover command with a path under the canvas; wait is passed by ref for
		// the host.
		Assert.True(HostMain.Perform("hover:EquipRoot/" + medkit.name, 0, ref wait));
		Transform canvas = map.tooltipController.transform.parent;
		EquipmentTooltip tooltip = canvas.GetComponentInChildren<EquipmentTooltip>();
		Assert.Equal(medkit.Item.GetName(), tooltip.name.text);

		Assert.True(HostMain.Perform("hover:Canvas", 0, ref wait));
		EngineHost.RunFrame();
		// The tooltip is destroyed a frame after the pointer leaves.
		Assert.True(tooltip == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BagPagesSevenItemsATab()
	{
		EventMapController map = NewGame();
		foreach (int id in new[] { 601, 602, 603, 604, 605 })
			map.Player.Items.AddEquipment(new ItemData(id, Item.ItemType.Resource, 1));
		foreach (int id in new[] { Rifle, Pistol })
			map.Player.Items.AddEquipment(new ItemData(id, Item.ItemType.Equipment, 1));
		EngineHost.RunFrame();

		ItemElement[] items = map.EquipRoot.GetComponentsInChildren<ItemElement>(true);
		// Eight elements in all, counting inactive ones: a second tab shows, a third does not, and
		// only seven are active at once.
		Assert.Equal(8, items.Length);
		Assert.True(map.invTabs.tab2.gameObject.activeSelf);
		Assert.False(map.invTabs.tab3.gameObject.activeSelf);
		Assert.Equal(7, items.Count(i => i.gameObject.activeSelf));
		Click(map.invTabs.tab2.gameObject);
		EngineHost.RunFrame();
		// The second tab shows just the eighth element and marks itself active.
		Assert.Equal(new[] { items[7] }, items.Where(i => i.gameObject.activeSelf));
		Assert.True(map.invTabs.tab2Active.activeSelf);

		// Dropping below eight items goes back to the first page.
		map.RemoveItem(new ItemData(Pistol, Item.ItemType.Equipment, 1));
		EngineHost.RunFrames(2);
		Assert.False(map.invTabs.tab2.gameObject.activeSelf);
		// Removing the pistol leaves seven elements; the second tab hides and the first page shows
		// again.
		Assert.Equal(7, map.EquipRoot.GetComponentsInChildren<ItemElement>().Length);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PickedUpItemsStayUnderTheWeightLimitAndPersonalitySetsTheMovingReplica()
	{
		EventMapController map = NewGame();
		EndStop();

		// 30 is the limit and two medkits weigh 2: a new stack takes what fits, and so does a stack held.
		map.Player.Items.AddEquipment(new ItemData(Metal, Item.ItemType.Resource, 40));
		// Of 40 metal, 27 are taken, bringing the weight to 29; 5 more add none.
		Assert.Equal(27, Count(map, Metal, Item.ItemType.Resource));
		Assert.Equal(29, Stat(map, UnitParametrs.WeightCurrent));
		map.Player.Items.AddEquipment(new ItemData(Metal, Item.ItemType.Resource, 5));
		Assert.Equal(27, Count(map, Metal, Item.ItemType.Resource));
		// Dropping some and picking up more keep the carried weight.
		map.RemoveItem(new ItemData(Metal, Item.ItemType.Resource, 10));
		// Dropping 10 brings the weight to 19, and taking 5 back gives 24. The popup then names
		// the metal.
		Assert.Equal(19, Stat(map, UnitParametrs.WeightCurrent));
		map.Player.Items.AddEquipment(new ItemData(Metal, Item.ItemType.Resource, 5));
		Assert.Equal(24, Stat(map, UnitParametrs.WeightCurrent));
		EngineHost.RunFrame();
		Assert.Equal(Language.Get("res_metal"), map.journeyPopup.GetComponentInChildren<DamageIconElement>().nameLabel.text);

		map.Player.Items.AddEquipment(new ItemData(Resolve, Item.ItemType.Resource, 1));
		Assert.Equal(1, Count(map, Resolve, Item.ItemType.Resource));
		// The resource sets the last personality to angry. The next trip's bubble then uses the
		// angry sprite, and a skip shows one of the angry lines in full.
		Assert.Equal(Personality.angry, map.Player.Items.lastPersonalityGiven);
		Click(map.nextNodeButton);
		MovementChatting chat = map.movingReplica;
		Assert.True(chat.skipButt.gameObject.activeSelf);
		Assert.Equal(chat.angrySprite, chat.bubbleImage.sprite);
		Click(chat.skipButt.gameObject);
		Assert.Contains(chat.CharReplicaLabel.text, chat.angryStrings.Select(s => Language.Get(s)));
		Assert.True(EngineHost.RunUntil(() => map.CurrentNode.Id == 1));
		// The skip button hides on arrival at stop 1.
		Assert.False(chat.skipButt.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MapObjectsBesideTheStopGiveTheirChoiceChestOrText()
	{
		EventMapController map = NewGame();
		JourneyObject[] objects = map.parallax.GetComponentsInChildren<JourneyObject>();
		EngineHost.RunFrame();
		// Map objects can be used only once the stop's dialog has ended.
		Assert.False(objects[0].activateButton.activeSelf);
		EndStop();
		EngineHost.RunFrame();
		Assert.All(objects, o => Assert.True(o.activateButton.activeSelf));

		// The choice: the bubble types its text, a skip shows it whole, the next shows the two items.
		JourneyObject choice = objects[1];
		Click(choice.activateButton);
		EngineHost.RunFrames(15);
		Assert.StartsWith(choice.bubbleText.text, Language.Get("io_crossroads_text"));
		Click(choice.skipTextButton.gameObject);
		Assert.Equal(Language.Get("io_crossroads_text"), choice.bubbleText.text);
		Click(choice.skipTextButton.gameObject);
		Assert.True(choice.choiseRoot.activeSelf);
		Click(choice.leftIcon.gameObject);
		// The left item of the choice gives a third medkit. The object then hides, and its ID 2 is
		// recorded in the save.
		Assert.Equal(3, Count(map, Medkit, Item.ItemType.Equipment));
		Assert.False(choice.gameObject.activeSelf);
		Assert.Contains(2, SaveController.Instance.CurrentInfo.interactiveObjects);

		// The locked chest opens with the key from the bag, then gives its weighted drop.
		JourneyObject chest = objects[0];
		Click(chest.activateButton);
		EngineHost.RunFrames(15);
		Click(chest.skipTextButton.gameObject);
		Click(chest.skipTextButton.gameObject);
		Click(chest.closedChest);
		EngineHost.RunFrame();
		// Without a key the chest stays closed.
		Assert.False(chest.openedChest.activeSelf);
		map.Player.Items.AddEquipment(new ItemData(Key, Item.ItemType.Resource, 1));
		Click(chest.closedChest);
		// The key is used up, and the chest opens over the next frames.
		Assert.Equal(0, Count(map, Key, Item.ItemType.Resource));
		Assert.True(EngineHost.RunUntil(() => chest.openedChest.activeSelf));
		// A fixed seed makes the weighted drop repeatable: with seed 3 it gives 2 batteries.
		Random.InitState(3);
		Click(chest.openedChest);
		Click(chest.resultItem.gameObject);
		Assert.Equal(2, Count(map, Battery, Item.ItemType.Resource));
		Assert.False(chest.gameObject.activeSelf);

		// The sign has only its text.
		JourneyObject sign = objects[2];
		Click(sign.activateButton);
		EngineHost.RunFrames(15);
		Click(sign.skipTextButton.gameObject);
		Click(sign.skipTextButton.gameObject);
		// The sign hides after its text is skipped twice.
		Assert.False(sign.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void HomeButtonTeleportsHomeWithoutTheDefaultWeapon()
	{
		EventMapController map = NewGame();
		EndStop();
		SaveController.Instance.CurrentInfo.baseAlreadyFound = true;
		// The flag is saved and loaded back, so the map starts with the home button shown.
		map.GameSavingProcedure("autosave");
		SaveController.Instance.Load("autosave");
		map = EnterMap(map);
		Assert.True(map.HomeButton.activeSelf);
		map.Player.Items.AddEquipment(new ItemData(Pistol, Item.ItemType.Equipment, 1));

		Click(map.HomeButton);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(SceneToLoad.lobby, SceneController.Instance.sceneToLoad);
		PlayerSaveInfo save = Autosave();
		// The autosave taken on going home has no pistol, but still has the medkits.
		Assert.DoesNotContain(save.TravelItems, i => i.ItemId == Pistol && i.Type == Item.ItemType.Equipment);
		Assert.Contains(save.TravelItems, i => i.ItemId == Medkit);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "LobbyScene"));
	}

	[Fact]
	public void DeathStartsANewLineAndALostBattleGoesBackToTheAutosave()
	{
		EventMapController map = NewGame();
		EndStop();
		Travel(map);
		map.Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, 40);
		map.OnPlayerDead();
		map = EnterMap(map);
		// Dying at stop 1 reloads the map at stop 0 with full HP.
		Assert.Equal(0, map.CurrentNode.Id);
		Assert.Equal(100, Stat(map, UnitParametrs.HpCurrent));

		map.Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, 0);
		map.Player.Parametrs.SetParametr(UnitParametrs.Shield, 3);
		// With HP 0, the death screen blocks input and sends Death. Its button starts a new line.
		map.journeyDeath.ShowYouDied();
		Assert.True(map.journeyDeath.blocker.activeSelf);
		Assert.Contains("Death", StarStoryAnalytics.Instance.sent);
		Assert.True(EngineHost.RunUntil(() => map.journeyDeath.youDiedButton.activeSelf));
		Click(map.journeyDeath.youDiedButton);
		map = EnterMap(map);

		Assert.Equal("####0.4.CapsuleParallax(Clone)", map.parallax.name);
		Assert.True(map.journeyCharAnimator.capsuleAnimator.gameObject.activeSelf);
		// The new line starts on the capsule scenery at stop 10 with 100 HP, no shield and the
		// new-line dialog.
		Assert.Equal(10, map.CurrentNode.Id);
		Assert.Equal(100, Stat(map, UnitParametrs.HpCurrent));
		Assert.Equal(0, Stat(map, UnitParametrs.Shield));
		Assert.Equal(Scenery.NewLineDialog, DialogController.Instance.CurrentDialog.Id);
		PlayerSaveInfo save = Autosave();
		// The autosave of the new line no longer marks a new line, and it records the capsule
		// scenery's path.
		Assert.False(save.isNewLine);
		Assert.Equal("JParPr25End/####0.4.CapsuleParallax", save.parallaxPrefab);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A background layer with fewer than four tiles, which loading leaves empty: the autosave
	/// and a scroll past two tile widths go on.</summary>
	[Fact]
	public void SceneryLayerWithFewerThanFourTilesSavesAndScrolls()
	{
		EventMapController map = NewGame();
		// A layer with two tile prefabs but four holders.
		var thin = new CustomParallaxLayer { tilePrefabs = map.parallax.layers[0].tilePrefabs.Take(2).ToArray(), speed = 1 };
		thin.layerRoot = Build.UI("Thin", map.parallax.transform);
		thin.objects = Enumerable.Range(0, 4).Select(i => Build.UI("Holder" + i, thin.layerRoot.transform)).ToArray();
		map.parallax.layers = new[] { map.parallax.layers[0], thin };
		EndStop();
		// The first holder's saved tile is an empty string.
		Assert.Equal("", Autosave().parallaxState.layerSaves[1].holderTileMapping[0]);
		// Scrolling three tile widths runs past two without an exception.
		map.parallax.UpdateLayers(CustomParallaxLayer.TileWidth * 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>The base's bag screen: a full bag takes no new row; an item brought home keeps its own
	/// cell beside a bag shadow; an equipment fits a cell with a counter background.</summary>
	[Fact]
	public void FullBagTakesNoNewRowAndBaseCellsStayOwned()
	{
		// Builds the persistent objects directly, then loads the lobby with a save that has a
		// rifle at the base and five pieces of equipment in the bag.
		MenuScenes.PersistentObjects();
		PlayerSaveInfo info = GlobalGameSettings.Load().Player;
		info.baseState.isEmpty = false;
		info.baseState.inventory.Add(new ItemData(Rifle, Item.ItemType.Equipment, 1));
		foreach (int id in new[] { 701, 702, 703, 43, Pistol })
			info.TravelItems.Add(new ItemData(id, Item.ItemType.Equipment, 1));
		SaveController.Instance.CurrentInfo = info;
		EngineHost.LoadScene("LobbyScene");
		EngineHost.RunFrames(2);
		Inventory inventory = Clock.Instance.inventory;
		Click(GameObject.Find("Canvas/Buttons/Bike"));
		JourneyGate gate = Object.FindObjectOfType<JourneyGate>();
		Click(gate.fromHolder.GetComponentInChildren<FromItem>().gameObject);
		// Moving an item from the bag keeps six rows; no new row is added, and the rifle stays in
		// the base inventory.
		Assert.Equal(6, gate.toHolder.GetComponentsInChildren<ToItem>().Length);
		Assert.Contains(inventory.GetItemList(), d => d.ItemId == Rifle);

		inventory.AddJourneybagShadow(new ItemData(Metal, Item.ItemType.Resource, 2));
		inventory.AddItems(DataBaseManager.GetElement(Metal, DataType.Resources, false) as Item, 3);
		// Three metal added next to a 2-metal bag shadow gets its own entry of exactly 3.
		Assert.Contains(inventory.GetItemList(), d => d.ItemId == Metal && d.Count == 3);
		InventoryItem cell = Object.Instantiate(inventory.specItemPrefab).GetComponent<InventoryItem>();
		cell.SetupNewItem(DataBaseManager.GetElement(Rifle, DataType.Equipment, false) as Item, 1);
		// A special cell for one piece of equipment shows the count 1.
		Assert.Equal("1", cell.itemCountText.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CheckpointMapListsTheSaveNodesAndTheLastOpenedGoesOn()
	{
		EventMapController map = NewGame();
		EndStop();
		// OpenCheckpointMap is not public, so it is called through reflection.
		MethodInfo open = typeof(EventMapController).GetMethod("OpenCheckpointMap", BindingFlags.Instance | BindingFlags.NonPublic);
		open.Invoke(map, null);

		CheckpointButtonElement[] points = map.checkpointMap.contentHolder.GetComponentsInChildren<CheckpointButtonElement>();
		Assert.Equal(new[] { "node_camp", "node_ruins" }, points.Select(p => p.nodeName.text));
		// The save stops are listed as node_camp and node_ruins; none can be clicked, and the
		// first carries the flag.
		Assert.All(points, p => Assert.False(p.GetComponent<Button>().interactable));
		Assert.True(points[0].flagImg.activeSelf);

		MapNode camp = GlobalMapNew.Instance.GetMainBranch().nodeList[0];
		// Marking the camp as complete makes it the last opened stop, whose click takes the
		// traveller to stop 1. The finally block restores the node's state even when an assertion
		// fails.
		camp.State = NodeState.Complete;
		try
		{
			open.Invoke(map, null);
			EngineHost.RunFrame();
			points = map.checkpointMap.contentHolder.GetComponentsInChildren<CheckpointButtonElement>();
			Assert.Equal(2, points.Length);
			Assert.True(points[0].IsLastOpened());
			Click(points[0].gameObject);
		}
		finally
		{
			camp.State = NodeState.UnComplete;
		}
		// The click closes the checkpoint map.
		Assert.False(map.checkpointMap.gameObject.activeSelf);
		Assert.True(EngineHost.RunUntil(() => map.CurrentNode.Id == 1));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MobileMenuAndDialogPrefabsOpenOnTheMap()
	{
		EventMapController map = NewGame();
		Click(GameObject.Find("Canvas/MobileMenu"));
		Transform canvas = map.transform.parent;
		// The mobile menu is added as the canvas's last child.
		Assert.NotNull(canvas.GetChild(canvas.childCount - 1).GetComponent<MobileMenu>());

		map.InstantiatePrefab(JourneyHud.DialogPrefab, true);
		// True spawns the prefab under prefabHolderPlayer, false under prefabHolderGlobal at local
		// position zero.
		map.InstantiatePrefab(JourneyHud.DialogPrefab, false);
		Assert.NotNull(map.prefabHolderPlayer.GetComponentInChildren<ParticleSystem>());
		Assert.Equal(Vector3.zero, map.prefabHolderGlobal.GetChild(0).localPosition);
		EngineHost.RunFrame();
		Assert.Empty(EngineHost.Exceptions);
	}
}
