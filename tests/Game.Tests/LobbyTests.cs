/*
 * Drives the base scene in a hosted engine and checks its modules through the Clock singleton: the
 * generator, knowledge, workbench, droid bay, scrap pile, inventory, case opener, journey gate and
 * tutorial. Each test builds a player save info, either the default one or one from Saved with a
 * restored base, and passes it to Enter. It then presses buttons by hierarchy path or calls click
 * handlers directly, runs frames or clock ticks, and asserts on scene objects and on
 * SaveController.Instance.CurrentInfo. CurrentInfo holds the bag (TravelItems) that payments draw
 * on after the base runs out. Enter replaces the scene and Clock.Instance, so any references taken
 * before a second Enter belong to the old scene. Most tests end by checking that the host recorded
 * no exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The home base (LobbyScene as the host builds it): one test a job, from Clock.Start or the button a
/// player presses, then the rules the jobs rest on.
/// </summary>
public class LobbyTests : TestEngine
{
	/// <summary>
	/// Item ids that the tests build inventories with and count by; the tests count Pistol, Medkit,
	/// Rifle and Grenade as Equipment and the other three as Resource.
	/// </summary>
	const int Battery = 10, Metal = 11, Chip = 12, Pistol = 38, Medkit = 40, Rifle = 41, Grenade = 43;

	/// <summary>Enters the base with the save's info, as the loading screen does: the persistent objects
	/// that the main menu made, then the scene.</summary>
	static Clock Enter(PlayerSaveInfo info = null)
	{
		// Builds the objects the main menu would have made, so that SaveController.Instance exists
		// before the next line gives it the info the scene reads when it loads.
		MenuScenes.PersistentObjects();
		// A null info falls back to a fresh default player, which has an empty base state, so the
		// scene starts from its first-visit defaults.
		SaveController.Instance.CurrentInfo = info ?? GlobalGameSettings.Load().Player;
		EngineHost.LoadScene("LobbyScene");
		// Clock.Instance is read only after two frames have run on the new scene.
		EngineHost.RunFrames(2);
		return Clock.Instance;
	}

	/// <summary>A new game's info with a base saved on an earlier visit: powered for a level's ticks,
	/// 30 knowledge, some resources, every recipe as the workbench gathers it, and what fill adds.</summary>
	static PlayerSaveInfo Saved(Action<BaseSaveRestore> fill = null)
	{
		// Starts from the default player, so only the base state below differs from a new game.
		PlayerSaveInfo info = GlobalGameSettings.Load().Player;
		BaseSaveRestore b = info.baseState;
		// Marks the base as saved before; with a fresh info the first test gets the LobbyScene
		// start values instead.
		b.isEmpty = false;
		b.knowledgeCurrent = 30;
		b.knowledgeMax = 40;
		b.generatorCounter = LobbyScene.DecreaseTimer;
		b.scrapCurrent = 25;
		b.scrapMax = 100;
		b.droidWorkerTotal = 1;
		b.droidWorkerMax = 3;
		// Later tests trace their numbers from these stocks: 10 metal, 3 chips and 5 batteries at
		// the base.
		b.inventory.Add(new ItemData(Metal, Item.ItemType.Resource, 10));
		b.inventory.Add(new ItemData(Chip, Item.ItemType.Resource, 3));
		b.inventory.Add(new ItemData(Battery, Item.ItemType.Resource, 5));
		// Every recipe in the database is listed with the LOCKED state.
		foreach (Reciepe rec in DataBaseManager.GetElements(DataType.Reciepe))
			b.workbrench.Add(new ReciepeData(rec.ReciepeId, REC_STATE.LOCKED));
		// fill runs last, so it can override any value set above, such as the knowledge set to
		// 17/20 in the knowledge test.
		fill?.Invoke(b);
		return info;
	}

	static void Click(string path)
	{
		// UnityEvent.Invoke calls the listeners even when the button is not interactable. The
		// tests therefore check refusals through messages and counts rather than through a blocked
		// click. A missing path makes Find return null, and the call then throws.
		GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
	}

	/// <summary>Lets the clock tick that many times (three frames a tick).</summary>
	static void Ticks(int count)
	{
		// Runs three frames per tick, each passed 0.6f; for example, a count of 4 runs 12 frames.
		EngineHost.RunFrames(3 * count, 0.6f);
	}

	static int Count(Clock clock, int id, Item.ItemType type = Item.ItemType.Resource)
	{
		// Sums every base entry with that id and type, so split stacks add up; the bag is not
		// included.
		return clock.inventory.GetItemList().Where(d => d.ItemId == id && d.Type == type).Sum(d => d.Count);
	}

	static int InBag(int id, Item.ItemType type = Item.ItemType.Resource)
	{
		// Reads the bag from the current save info rather than from the scene; entries with the
		// same id and type are summed.
		return SaveController.Instance.CurrentInfo.TravelItems.Where(d => d.ItemId == id && d.Type == type).Sum(d => d.Count);
	}

	static ReciepeItem Tech(Clock clock, int recipe)
	{
		// Single throws if the tree holds the recipe zero times or more than once.
		return clock.workbrench.technologyTree.Single(t => t.reciepeID == recipe);
	}

	/// <summary>Selects a recipe (its element's click) and crafts it (the craft button).</summary>
	static void Craft(ReciepeItem item)
	{
		// The click selects the recipe first, because the craft button acts on whatever recipe is
		// selected.
		item.button.onClick.Invoke();
		Click("Canvas/Workbrench/Craft");
	}

	// ---- the jobs ----

	[Fact]
	public void FirstVisitGivesDefaultsAndTheReturnRestoresTheBaseSavedOnTheWayOut()
	{
		// Uses the default info, not Saved, so this is the first visit. SaveName is the
		// PlayerPrefs key that the save is read back from below.
		PlayerSaveInfo info = GlobalGameSettings.Load().Player;
		info.SaveName = "journey";
		Clock clock = Enter(info);
		// Knowledge is shown as "current/max".
		Assert.Equal(LobbyScene.StartKnowledge + "/" + LobbyScene.StartKnowledgeMax, clock.paramHolder.knowledgeValue.text);
		Assert.Equal(new[] { LobbyScene.StartScrap, LobbyScene.MaxScrap }, new[] { clock.scrapPile.GetScrapCount(), clock.scrapPile.GetScrapMax() });
		Assert.Equal(LobbyScene.StartWorkers.ToString(), clock.droidBay.workersFreeText.text);
		Assert.Equal(REC_STATE.UNLOCKED, Tech(clock, 101).GetUnlockedState());
		Assert.True(clock.greeter.window.activeSelf);

		// Powers the generator, adds the test batteries, charges a level, crafts technology 101,
		// builds a droid, opens the capsules and the gate, and then leaves.
		Click("Canvas/Buttons/NoCharge");
		Click("Canvas/Buttons/TestAddBatteries");
		Click("Canvas/Generator/Charge");
		Craft(Tech(clock, 101));
		Click("Canvas/DroidBay/CraftDroid");
		Click("Canvas/Buttons/Capsules");
		Click("Canvas/Buttons/Bike");
		Click("Canvas/JourneyGate/Forward");
		// A single frame is enough for the departure to switch to the loading scene.
		EngineHost.RunFrame();
		Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
		Assert.Equal(SceneToLoad.globalMap, SceneController.Instance.sceneToLoad);
		// The way out took the character items into the bag and gathered the base into the save.
		Assert.Equal(10, InBag(172));
		// Keeps the gathered base state so the restored scene can be compared with it after the
		// return.
		BaseSaveRestore gathered = SaveController.Instance.CurrentInfo.baseState;
		// The save is stored as XML in PlayerPrefs under the save name.
		var saved = (PlayerSaveInfo)new XmlSerializer(typeof(PlayerSaveInfo)).Deserialize(new StringReader(PlayerPrefs.GetString("journey")));
		Assert.Equal(new[] { 1 }, saved.baseState.gearList);
		Assert.Equal(new[] { 3 }, saved.baseState.baseCases);

		// Back from the journey (the map keeps the info and counts the mined seconds).
		saved.baseState.secondsMined = 30;
		// Enters with the deserialized save rather than the in-memory info, so the restore goes
		// through what was written.
		clock = Enter(saved);
		Assert.Equal(gathered.inventory.Select(d => d.ItemId + "x" + d.Count), clock.inventory.GetItemList().Select(d => d.ItemId + "x" + d.Count));
		Assert.Equal(gathered.knowledgeCurrent, clock.paramHolder.GetCurrentKnowledge());
		Assert.Equal(1, clock.generator.GetChargeLevel());
		// The 30 mined seconds come off the generator's counter, and secondsMined is then reset to
		// 0 so that the same seconds are not replayed on the next entry.
		Assert.Equal(gathered.generatorCounter - 30, clock.generator.GetTicksCounter());
		Assert.Equal(0, SaveController.Instance.CurrentInfo.baseState.secondsMined);
		Assert.Equal(new[] { 1 }, clock.scrapPile.GetGearList());
		Assert.Equal(REC_STATE.CRAFTED, Tech(clock, 101).GetUnlockedState());
		Assert.Equal(REC_STATE.UNLOCKED, Tech(clock, 102).GetUnlockedState());
		// The total and free droid counts are both 2 after the droid built before leaving.
		Assert.Equal(new[] { 2, 2 }, new[] { clock.droidBay.GetDroidTotalCount(), clock.droidBay.GetDroidCurrentCount() });
		Assert.Equal(new[] { 3 }, clock.caseOpener.caseList.Select(c => c.caseID));
		// Flag 5 is the one that the capsules visit sets, as the tutorial test shows.
		Assert.True(clock.tutorial.SaveTutorialState()[5]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GeneratorChargesLevelsForBatteriesAndTheBaseFollowsItsPower()
	{
		Clock clock = Enter();
		Generator gen = clock.generator;
		// The camera's saturation is the visible sign of power: near 1 when the base is powered
		// and near 0 after the power goes.
		var curves = GameObject.Find("Main Camera").GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>();
		// On a fresh base nothing is charged, so after one tick the modules are off, the blocker
		// is shown and charging is disabled.
		Ticks(1);
		Assert.False(clock.paramHolder.GetModuleState());
		Assert.True(gen.noEnergyBlocker.activeSelf);
		Assert.False(gen.chargeButton.interactable);

		// The test button sets the counter to one level's ticks and turns the generator on.
		Click("Canvas/Buttons/NoCharge");
		Assert.Equal(LobbyScene.DecreaseTimer, gen.GetTicksCounter());
		Assert.False(gen.noEnergyBlocker.activeSelf);
		Assert.True(gen.animator.isOn);
		Click("Canvas/Juvebox/JuveboxButton");
		// The 40 frames let the modules, the music and the colour fade reach their end states.
		EngineHost.RunFrames(40);
		Assert.True(clock.paramHolder.GetModuleState());
		Assert.True(gen.juvebox.music.isPlaying);
		Assert.InRange(curves.saturation, 0.9f, 1f);

		// With no batteries the charge fails: the level stays 0 and a message is shown.
		Click("Canvas/Generator/Charge");
		Assert.Equal(0, gen.GetChargeLevel());
		Assert.Equal("Not enough batteries in inventory!!", gen.messageLine.messageText.text);
		Click("Canvas/Buttons/TestAddBatteries");
		for (int i = 0; i < 5; i++)
			Click("Canvas/Generator/Charge");
		// A level costs 1 battery, one more from the fourth level on.
		Assert.Equal(5, gen.GetChargeLevel());
		// Five levels at 1, 1, 1, 2 and 2 batteries use 7 of the 10 added, which leaves 3; the
		// label below shows the same count.
		Assert.Equal(10 - 3 - 2 * 2, clock.inventory.GetResourceCount(Battery));
		Assert.Equal(Language.Get("charger_batt_count_text") + "3", gen.battCountText.text);
		Assert.Equal(5, gen.chargeParent.childCount);

		// Each level lasts DecreaseTimer ticks; then the power goes and the base with it.
		Ticks(5 * LobbyScene.DecreaseTimer + gen.GetTicksCounter() + 1);
		EngineHost.RunFrames(40);
		Assert.False(gen.GeneratorState());
		Assert.False(clock.paramHolder.GetModuleState());
		Assert.True(gen.noEnergyBlocker.activeSelf);
		Assert.False(gen.animator.isOn);
		Assert.Equal(0, gen.chargeParent.childCount);
		Assert.False(gen.juvebox.music.isPlaying);
		Assert.InRange(curves.saturation, 0f, 0.1f);

		// Power back on while the fade to grey still runs turns the look back toward the powered one.
		Click("Canvas/Buttons/NoCharge");
		EngineHost.RunFrames(40);
		// Burns the charge down to just before it ends and waits until the blocker appears. Power
		// returns 15 frames into the grey fade, and two samples taken 5 frames apart must show the
		// saturation rising.
		Ticks(LobbyScene.DecreaseTimer - 1);
		Assert.True(EngineHost.RunUntil(() => gen.noEnergyBlocker.activeSelf));
		EngineHost.RunFrames(15);
		Click("Canvas/Buttons/NoCharge");
		EngineHost.RunFrames(5);
		float saturation = curves.saturation;
		EngineHost.RunFrames(5);
		Assert.True(curves.saturation > saturation);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void KnowledgeRegeneratesOverTicksAndPassiveEffectsSum()
	{
		Clock clock = Enter(Saved(b =>
		{
			// Starting 3 below a maximum of 20 lets the cap be reached within a few regeneration
			// periods.
			b.knowledgeCurrent = 17;
			b.knowledgeMax = 20;
		}));
		ParamHolder param = clock.paramHolder;
		// A point on the (KnowledgeRegenTime + 1)th tick of power, then every KnowledgeRegenTime ticks, up
		// to the maximum.
		Ticks(LobbyScene.KnowledgeRegenTime);
		// After KnowledgeRegenTime ticks the value is still 17; one more tick gives 18, a further
		// period gives 19, and the three periods after that stop at 20 rather than 22.
		Assert.Equal(17, param.GetCurrentKnowledge());
		Ticks(1);
		Assert.Equal(18, param.GetCurrentKnowledge());
		Ticks(LobbyScene.KnowledgeRegenTime);
		Assert.Equal(19, param.GetCurrentKnowledge());
		Ticks(3 * LobbyScene.KnowledgeRegenTime);
		Assert.Equal("20/20", param.knowledgeValue.text);

		Click("Canvas/Buttons/Technology");
		Craft(Tech(clock, 103));
		Craft(Tech(clock, 104));
		// Crafting technologies 103 and 104 adds passive effects 1 and 2. Their stats are combined
		// into a single description line, and the two crafts together take knowledge from 20 to
		// 10.
		Assert.Equal(new[] { 1, 2 }, param.GetPassiveEffectsID());
		Assert.Equal("HpMax: 30\n", param.statDescription.text);
		Assert.Equal(10, param.GetCurrentKnowledge());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WorkbenchBrowsesCraftsFromBaseAndBagAndUnlocksTheTechnologyTree()
	{
		PlayerSaveInfo info = Saved(b =>
		{
			// The first entry is the metal added by Saved, so the base holds 2 metal against 10 in
			// the bag.
			b.inventory[0].Count = 2;
			b.inventory.Add(new ItemData(Pistol, Item.ItemType.Equipment, 1));
		});
		info.TravelItems.Add(new ItemData(Metal, Item.ItemType.Resource, 10));
		Clock clock = Enter(info);
		Workbrench bench = clock.workbrench;
		Assert.Equal(new[] { true, false, true, true }, new[] { bench.menu.weaponButton, bench.menu.nadeButton, bench.menu.healButton, bench.menu.gadgetButton }.Select(b => b.activeSelf));

		// A close after the backdrop's fade but before the blur's end clears the blur.
		Click("Canvas/Buttons/Workbench");
		// Twelve frames is after the backdrop has faded but before the blur has finished; the
		// close must still set the blur size back to 0.
		EngineHost.RunFrames(12);
		Click("CloseButton");
		EngineHost.RunFrames(10);
		Assert.Equal(0f, GameObject.Find("Canvas/BlurredBack").GetComponent<Image>().material.GetFloat("_Size"));
		Click("Canvas/Buttons/Workbench");
		Click("Canvas/Workbrench/Menu/Gadgets");
		EngineHost.RunFrames(25);
		PieMenu pie = bench.menu.contentMenu;
		// The gadget page shows recipes 110 to 117, with the right slide button shown. One slide
		// right shifts the page by one, to 111 to 118.
		Assert.Equal(Enumerable.Range(110, 8), pie.elements.Select(e => e.transform.GetComponent<ReciepeItem>().reciepeID));
		Assert.True(pie.slideButtons[1].activeSelf);
		Vector3 second = pie.elements[1].transform.localPosition;
		Click("Canvas/Workbrench/Menu/SlideRight");
		EngineHost.RunFrames(15);
		Assert.Equal(Enumerable.Range(111, 8), pie.elements.Select(e => e.transform.GetComponent<ReciepeItem>().reciepeID));
		// Sliding back puts the items where they were.
		Click("Canvas/Workbrench/Menu/SlideLeft");
		EngineHost.RunFrames(15);
		// A small tolerance allows for float error in the positions after sliding out and back.
		Assert.InRange(Vector3.Distance(second, pie.elements[1].transform.localPosition), 0f, 0.01f);

		Click("Canvas/Workbrench/Menu/Weapons");
		EngineHost.RunFrames(15);
		// Single also asserts that the weapons page holds only the rifle.
		ReciepeItem rifle = pie.elements.Single().transform.GetComponent<ReciepeItem>();
		rifle.button.onClick.Invoke();
		Assert.Equal(Language.Get("eq_rifle"), bench.craftWindowName.text);
		Assert.Equal(3, bench.costHolder.GetComponentsInChildren<CostItem>().Length);
		Assert.Equal(2, bench.craftEffectHolder.GetComponentsInChildren<TooltipLine>().Length);
		Assert.True(bench.craftButton.interactable);
		Click("Canvas/Workbrench/Craft");
		// 3 metal: the base's 2, then 1 from the bag; and the knowledge.
		Assert.Equal(1, Count(clock, Rifle, Item.ItemType.Equipment));
		// Trace: the base's 2 metal are used first and the third comes from the bag (10 to 9).
		// Chips go from 3 to 2 and knowledge from 30 to 20.
		Assert.Equal(new[] { 0, 9, 2, 20 }, new[] { Count(clock, Metal), InBag(Metal), Count(clock, Chip), clock.paramHolder.GetCurrentKnowledge() });

		Click("CloseButton");
		Click("Canvas/Buttons/Technology");
		// Technology 101 adds gear 1 to the scrap pile, enables the pile button, and reveals
		// technology 102 and the grenade category.
		Craft(Tech(clock, 101));
		Assert.Equal(new[] { 1 }, clock.scrapPile.GetGearList());
		Assert.True(clock.scrapPile.pileButton.GetComponent<Button>().interactable);
		Assert.True(Tech(clock, 102).gameObject.activeSelf);
		Assert.True(bench.menu.nadeButton.activeSelf);
		Craft(Tech(clock, 103));
		Craft(Tech(clock, 105));
		// Technologies 103 and 105 together raise the maximum knowledge by 50, use up the pistol
		// and take the bag's metal from 9 to 2.
		Assert.Equal(40 + 50, clock.paramHolder.GetMaxKnowledge());
		Assert.Equal(new[] { 0, 2 }, new[] { Count(clock, Pistol, Item.ItemType.Equipment), InBag(Metal) });

		// A crafted technology cannot be made again; an item with too little of its cost cannot be made.
		Tech(clock, 101).button.onClick.Invoke();
		// The craft button is hidden for a technology that has already been crafted.
		Assert.False(bench.craftButton.gameObject.activeSelf);
		// The rifle needs 3 metal, but 0 are left at the base and 2 in the bag, so the craft is
		// refused and the rifle count stays at 1.
		Craft(rifle);
		Assert.Equal(1, Count(clock, Rifle, Item.ItemType.Equipment));
		Assert.Equal("Not enough resources or knowledge points to craft!", clock.workbrench.messageLine.messageText.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DroidBayBuildsWorkersAssignsThemAndRunsPrograms()
	{
		Clock clock = Enter(Saved(b =>
		{
			// Program 1 is restored with no droids, and droid recipe 6 is known.
			b.programList.Add(new ProgramData(1, 0));
			b.droidReciepeList.Add(6);
		}));
		DroidBay bay = clock.droidBay;
		Assert.True(bay.droidButton.GetComponent<Button>().interactable);
		Click("Canvas/Buttons/Droids");
		// The program slots stay at zero scale until the Center button has been pressed and 30
		// frames have run.
		Assert.Equal(0f, bay.iface.programItems[0].localScale.x);
		Click("Canvas/DroidBay/Interface/Center");
		EngineHost.RunFrames(30);
		Assert.Equal(1f, bay.iface.programItems[0].localScale.x);
		// With 1 saved worker and a maximum of 3, two builds succeed and the third shows the
		// maximum message. The two builds use 4 metal and 2 chips.
		Click("Canvas/DroidBay/CraftDroid");
		Click("Canvas/DroidBay/CraftDroid");
		Click("Canvas/DroidBay/CraftDroid");
		Assert.Equal("Droid count has reached maximum.", bay.messageLine.messageText.text);
		Assert.Equal(new[] { 3, 3, 10 - 4, 3 - 2 }, new[] { bay.GetDroidTotalCount(), bay.GetDroidCurrentCount(), Count(clock, Metal), Count(clock, Chip) });

		// An empty slot takes neither the pointer nor a click; the set program stays selected.
		int wait = 0;
		Transform canvas = clock.tooltipController.GetComponentInParent<Canvas>().transform;
		// On the empty slot, Perform returns true for the hover and false for the click, and no
		// tooltip appears.
		Assert.True(HostMain.Perform("hover:Canvas/DroidBay/Interface/Program1", 0, ref wait));
		Assert.False(HostMain.Perform("click:Canvas/DroidBay/Interface/Program1", 0, ref wait));
		Assert.Null(canvas.GetComponentInChildren<ProgramTooltip>());
		Assert.True(HostMain.Perform("hover:Canvas/DroidBay/Interface/Program0/programRoot", 0, ref wait));
		Assert.NotNull(canvas.GetComponentInChildren<ProgramTooltip>());
		Click("Canvas/DroidBay/Interface/Program0/programRoot");
		// Two droids go onto program 0, leaving 1 of the 3 free; the lit colour is kept for the
		// comparison at the end.
		Click("Canvas/DroidBay/Interface/selectedButtons/AddDroid");
		Click("Canvas/DroidBay/Interface/selectedButtons/AddDroid");
		ProgramItem slot = bay.GetProgramItemList()[0];
		Color lit = slot.statusImage.color;
		Assert.Equal(new[] { 2, 1 }, new[] { slot.GetDroidCount(), bay.GetDroidCurrentCount() });
		// Running the program once turns its cost (2 metal) into its output (1 chip).
		Click("Canvas/DroidBay/Interface/Program0/Approve");
		// Trace: metal goes from 6 to 4 and chips from 1 to 2.
		Assert.Equal(new[] { 4, 2 }, new[] { Count(clock, Metal), Count(clock, Chip) });
		// Its droids pay out every gainTime ticks: the cost once, the output for each droid (with no
		// analytics service too).
		typeof(StarStoryAnalytics).GetProperty("Instance").SetValue(null, null);
		Ticks(LobbyScene.DroidGainTime);
		// One payout: metal goes from 4 to 2 (the cost is paid once) and chips from 2 to 4 (one
		// per droid).
		Assert.Equal(new[] { 2, 4 }, new[] { Count(clock, Metal), Count(clock, Chip) });

		// Single also asserts that the droid craft list holds only the known recipe.
		DroidReciepeElement medkit = clock.droidCraft.recList.Single();
		Assert.True(medkit.buttonObject.interactable);
		medkit.buttonObject.onClick.Invoke();
		// The medkit craft takes metal from 2 to 1.
		Assert.Equal(new[] { 1, 1 }, new[] { Count(clock, Medkit, Item.ItemType.Equipment), Count(clock, Metal) });
		Click("Canvas/DroidBay/Interface/selectedButtons/RemoveDroid");
		Assert.Equal(2, bay.GetDroidCurrentCount());
		// Droids added at once to an empty slot light it as one at a time does.
		Click("Canvas/DroidBay/Interface/selectedButtons/RemoveDroid");
		// The second removal empties the slot; adding both droids in one call must give the same
		// colour as adding them one at a time.
		slot.AddDroids(2);
		Assert.Equal(lit, slot.statusImage.color);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ScrapPileGearTurnsScrapIntoItsResource()
	{
		Clock clock = Enter();
		// With no gear on a fresh base, the pile button is disabled.
		Assert.False(clock.scrapPile.pileButton.GetComponent<Button>().interactable);
		// The pile's contract switch on a fresh base, with no gear chosen.
		Click("Canvas/ScrapPile/Contract");
		Assert.True(clock.scrapPile.GetUserSwitch());
		Assert.Empty(EngineHost.Exceptions);

		// A second Enter replaces the scene, this time with a saved base that has gear 1.
		clock = Enter(Saved(b => b.gearList.Add(1)));
		ScrapPile pile = clock.scrapPile;
		Assert.True(pile.SpineObject.activeSelf);
		Click("Canvas/Buttons/Pile");
		EngineHost.RunFrames(20);
		GearElement gear = pile.menu.elements.Single().transform.GetComponent<GearElement>();
		Assert.True(gear.gameObject.activeInHierarchy);
		gear.GetComponent<Button>().onClick.Invoke();
		Assert.True(gear.approveButton.activeSelf);
		GearTooltip tooltip = GameObject.Find("Canvas").GetComponentInChildren<GearTooltip>();
		// The gear's tooltip shows the base stock of 10.
		Assert.Equal(Language.Get("resource_tooltip_stock") + " 10", tooltip.inStock.text);
		gear.approveButton.GetComponent<Button>().onClick.Invoke();
		// One approve takes 10 scrap (25 to 15) and adds between 1 and 3 metal.
		Assert.Equal(25 - 10, pile.GetScrapCount());
		Assert.InRange(Count(clock, Metal) - 10, 1, 3);
		Assert.Equal("garbage_closes", pile.animator.GetComponent<Spine.Unity.SkeletonAnimation>().state.GetCurrent(0).Animation.Name);

		gear.approveButton.GetComponent<Button>().onClick.Invoke();
		int metal = Count(clock, Metal);
		gear.approveButton.GetComponent<Button>().onClick.Invoke();
		// The second approve leaves 5 scrap. With 5 scrap the third approve changes neither the
		// scrap nor the metal.
		Assert.Equal(new[] { 5, metal }, new[] { pile.GetScrapCount(), Count(clock, Metal) });
		Click("Canvas/Buttons/Add10Scrap");
		// The test button adds 10 scrap, taking 5 to 15.
		Assert.Equal(15, pile.GetScrapCount());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void InventoryShowsItemsByCategoryWithDetailsAndNewMarks()
	{
		Clock clock = Enter(Saved(b =>
		{
			b.inventory.Add(new ItemData(Rifle, Item.ItemType.Equipment, 1));
			b.inventory.Add(new ItemData(Grenade, Item.ItemType.Equipment, 2));
		}));
		Inventory inv = clock.inventory;
		// Only the weapon and grenade categories have items, so only those two are shown.
		Assert.Equal(new[] { true, true, false, false }, new[] { inv.WeaponCategory, inv.NadeCategory, inv.ConsumCategory, inv.GadgetCategory }.Select(c => c.activeSelf));
		Assert.False(inv.noEquipment.activeSelf);
		Assert.True(inv.notificationDiod.activeSelf);
		// The three resource entries are the metal, chips and batteries from Saved.
		Assert.Equal(3, inv.ResourceHolder.childCount);

		Click("Canvas/Buttons/InventoryButton");
		// Opening the inventory clears both the notification diode and every item's new mark.
		Assert.False(inv.notificationDiod.activeSelf);
		Assert.DoesNotContain(inv.GetAllItems(), i => i.isNewItem);
		inv.WeaponHolder.GetChild(0).GetComponent<Button>().onClick.Invoke();
		// One frame after the selection, the details panel shows the rifle's name, cost and
		// effects.
		EngineHost.RunFrame();
		Assert.Equal(Language.Get("eq_rifle"), inv.selectedName.text);
		Assert.Equal(3, inv.costHolder.GetComponentsInChildren<CostItem>().Length);
		Assert.Equal(2, inv.effectHolder.GetComponentsInChildren<TooltipLine>().Length);

		Click("Canvas/Inventory/ResourceTab");
		Assert.True(inv.resourceRoot.activeSelf);
		Assert.False(inv.equipRoot.activeSelf);
		// The test button doubles the metal to 20 and adds special and gadget items. Because they
		// are new, the gadget category appears and the diode lights again.
		Click("Canvas/Buttons/TestAddBatteries");
		Assert.Equal(20, inv.GetResourceCount(Metal));
		Assert.Equal(3, inv.SpecialHolder.childCount);
		Assert.Equal(9, inv.GadgetHolder.childCount);
		Assert.True(inv.GadgetCategory.activeSelf);
		Assert.True(inv.notificationDiod.activeSelf);
		Click("Canvas/Buttons/Add10Scrap");
		// Scrap goes from 25 to 35.
		Assert.Equal(35, clock.scrapPile.GetScrapCount());
		Click("Canvas/InventorySlider/SliderButton");
		EngineHost.RunFrames(30);
		// After 30 frames the slider must be within 1 of SliderDistance.
		Assert.InRange(GameObject.Find("Canvas/InventorySlider").transform.localPosition.x, LobbyScene.SliderDistance - 1, LobbyScene.SliderDistance);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CaseOpenerOpensACaseBroughtHomeAndGivesItsDrop()
	{
		// One case is stored at the base and one arrives in the bag.
		PlayerSaveInfo info = Saved(b => b.baseCases.Add(1));
		info.cases.Add(2);
		Clock clock = Enter(info);
		CaseOpener opener = clock.caseOpener;
		Assert.Equal(new[] { 1, 2 }, opener.caseList.Select(c => c.caseID));
		// On entry both cases are moved into the opener's list, and the bag's case list is
		// emptied.
		Assert.Empty(SaveController.Instance.CurrentInfo.cases);
		Assert.Equal(Language.Get("case_box"), opener.name.text);
		Assert.Equal(1, opener.dropHolder.childCount);

		Click("Canvas/Buttons/Capsules");
		Click("Canvas/CaseOpener/Left");
		EngineHost.RunFrame();
		// After a frame, the other case's drop list shows two items.
		Assert.Equal(2, opener.dropHolder.GetComponentsInChildren<InventoryItem>().Length);
		Click("Canvas/CaseOpener/Right");
		Click("Canvas/CaseOpener/Open");
		// The opening runs for 152 frames, after which the name shows the drop and the button
		// becomes a take button.
		EngineHost.RunFrames(5 * 30 + 2);
		Assert.Equal(Language.Get("res_metal"), opener.name.text);
		Assert.Equal(Language.Get("case_opener_take"), opener.openButton.GetComponentInChildren<Text>().text);
		// A case added while the drop waits leaves the opened case selected for the take.
		Click("CloseButton");
		Click("Canvas/Buttons/TestAddBatteries");
		Click("Canvas/Buttons/Capsules");
		Click("Canvas/CaseOpener/Open");
		// The take adds 1 or 2 metal above the 20 that the test button left. The opened case 2 is
		// gone, and case 3, added by the test button, is now in the list.
		Assert.InRange(Count(clock, Metal) - 20, 1, 2);
		Assert.Equal(new[] { 1, 3 }, opener.caseList.Select(c => c.caseID));
		Assert.Equal(Language.Get("case_locked"), opener.name.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void JourneyGatePacksTheBagRechargesEquipmentAndDeparts()
	{
		// The rifle is saved with charge level 1.
		PlayerSaveInfo info = Saved(b => b.inventory.Add(new ItemData(Rifle, Item.ItemType.Equipment, 1) { chargeLevel = 1 }));
		info.SaveName = "journey";
		Clock clock = Enter(info);
		Click("Canvas/Buttons/Bike");
		JourneyGate gate = GameObject.Find("Canvas/JourneyGate").GetComponent<JourneyGate>();
		FromItem rifle = gate.fromHolder.GetComponentsInChildren<FromItem>().Single();
		Assert.Equal(Rifle, rifle.item.External_id);
		// The bag already lists two medkits on entry.
		Assert.Equal(new[] { Medkit + "x2" }, gate.toHolder.GetComponentsInChildren<ToItem>().Select(t => t.item.External_id + "x" + t.itemCount));

		// With charging toggled on, clicking the rifle opens the charge window instead of moving
		// the rifle.
		Click("Canvas/JourneyGate/ChargeToggle");
		EngineHost.RunFrames(10);
		rifle.GetComponent<Button>().onClick.Invoke();
		EngineHost.RunFrame();
		EquipChargeWindow window = gate.chargeWindow;
		Assert.Equal(Language.Get("charge_button") + " 1/3", window.chargeText.text);
		Click("Canvas/JourneyGate/ChargeWindow/ChargeEquip");
		EngineHost.RunFrame();
		// One charge raises the level from 1/3 to 2/3, takes batteries from 5 to 4, and sets the
		// rifle's use count to 2.
		Assert.Equal(Language.Get("charge_button") + " 2/3", window.chargeText.text);
		Assert.Equal(4, Count(clock, Battery));
		Assert.Equal(2, ((Equipment)clock.inventory.GetAllItems().Single(i => i.item.External_id == Rifle).item).GetUseCount());

		// Toggling back makes a click move the rifle into the bag; clicking the medkit in the bag
		// list moves it back to the base.
		Click("Canvas/JourneyGate/ChargeToggle");
		EngineHost.RunFrames(10);
		rifle.GetComponent<Button>().onClick.Invoke();
		gate.toHolder.GetComponentsInChildren<ToItem>().Single(t => t.item.External_id == Medkit).GetComponent<Button>().onClick.Invoke();
		EngineHost.RunFrame();
		// The rifle goes into the bag as one item with charge 2, the medkits stay at the base, and
		// the bag list now shows only the rifle.
		Assert.Equal(new[] { "41x1c2" }, SaveController.Instance.CurrentInfo.TravelItems.Select(t => t.ItemId + "x" + t.Count + "c" + t.chargeLevel));
		Assert.Equal(new[] { 0, 2 }, new[] { Count(clock, Rifle, Item.ItemType.Equipment), Count(clock, Medkit, Item.ItemType.Equipment) });
		Assert.Equal(new[] { Rifle }, gate.toHolder.GetComponentsInChildren<ToItem>().Select(t => t.item.External_id));

		Click("Canvas/JourneyGate/Forward");
		EngineHost.RunFrame();
		Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
		Assert.Equal(SceneToLoad.globalMap, SceneController.Instance.sceneToLoad);
		// The written save has the rifle in the bag, fromBase set, and the two medkits kept at the
		// base.
		var saved = (PlayerSaveInfo)new XmlSerializer(typeof(PlayerSaveInfo)).Deserialize(new StringReader(PlayerPrefs.GetString("journey")));
		Assert.Equal(new[] { Rifle }, saved.TravelItems.Select(t => t.ItemId));
		Assert.True(saved.fromBase);
		Assert.Equal(2, saved.baseState.inventory.Single(d => d.ItemId == Medkit).Count);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TutorialTipsShowOnceGreetingClosesAndTooltipsShowTheStock()
	{
		Clock clock = Enter(Saved(b => b.programList.Add(new ProgramData(1, 0))));
		Click("Canvas/GreetinPanel/Window/CloseGreeting");
		Assert.False(clock.greeter.window.activeSelf);

		// Opening the capsules twice shows the tip only once.
		Click("Canvas/Buttons/Capsules");
		Click("CloseButton");
		Click("Canvas/Buttons/Capsules");
		Assert.Single(clock.tutorial.GetComponentsInChildren<DestroyOnClick>());
		Click("Canvas/LobbyTutorial/CapsulesTip(Clone)/Close");
		// One frame lets the closed tip be destroyed; after that only tutorial flag 5 is set.
		EngineHost.RunFrame();
		Assert.Empty(clock.tutorial.GetComponentsInChildren<DestroyOnClick>());
		Assert.Equal(new[] { false, false, false, false, false, true, false, false }, clock.tutorial.SaveTutorialState());

		Transform canvas = GameObject.Find("Canvas").transform;
		// The first resource entry shows the base stock of 10 in its tooltip.
		clock.inventory.ResourceHolder.GetChild(0).GetComponent<InventoryItem>().ShowTooltip();
		Assert.Equal(Language.Get("resource_tooltip_stock") + " 10", canvas.GetComponentInChildren<ResourceTooltip>().inStock.text);
		// The medkit's recipe: none at the base, two in the bag.
		clock.workbrench.recList.Single(r => r.reciepeID == 107).ShowTooltip();
		EngineHost.RunFrame();
		// Showing the recipe's tooltip removes the resource tooltip, so only one of them is
		// present.
		Assert.Null(canvas.GetComponentInChildren<ResourceTooltip>());
		ReciepeTooltip recipe = canvas.GetComponentInChildren<ReciepeTooltip>();
		Assert.Equal(new[] { Language.Get("eq_medkit"), Language.Get("resource_tooltip_stock") + " 2" }, new[] { recipe.name.text, recipe.inStock.text });
		clock.droidBay.GetProgramItemList()[0].ShowTooltip();
		ProgramTooltip program = canvas.GetComponentInChildren<ProgramTooltip>();
		// Program 1 lists one cost entry, and the not-enough mark is hidden because the base can
		// pay it.
		Assert.Equal(1, program.costHolder.childCount);
		Assert.False(program.notEnough.gameObject.activeSelf);
		clock.droidBay.GetProgramItemList()[0].HideTooltip();
		// One frame after the hide, the program tooltip is gone.
		EngineHost.RunFrame();
		Assert.Null(canvas.GetComponentInChildren<ProgramTooltip>());
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- the rules the jobs rest on ----

	/// <summary>Leaving the game from the base autosaves it for the base; the start command loads that
	/// save from the main menu's load screen and enters the base.</summary>
	[Fact]
	public void ExitFromTheBaseAutosavesAndTheStartCommandLoadsItBack()
	{
		Clock clock = Enter(Saved());
		Input.PressKey(KeyCode.Escape);
		// One frame after Escape is pressed, the escape menu exists as a clone under the canvas.
		EngineHost.RunFrame();
		Click("Canvas/EscapeMenu(Clone)/KrevetRoot/Exit");
		Click("Canvas/EscapeMenu(Clone)/Confirm/Yes");
		// Waits for the host to record a quit request, with 60 as the limit passed to RunUntil.
		Assert.True(EngineHost.RunUntil(() => EngineHost.QuitRequested, 60));

		// Points the host at the persistent path of the run so that Main finds the autosave. The
		// finally block clears it so later runs do not inherit it.
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", persistentPath);
		try
		{
			// Main runs the click script that goes through the load screen, and must return 0.
			Assert.Equal(0, HostMain.Main(new[] { "200", "click:Load", "click:Slot0", "click:LoadSlot" }));
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", null);
		}
		Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
		// The loaded base has Saved's 30 knowledge and 10 metal.
		Assert.Equal(30, Clock.Instance.paramHolder.GetCurrentKnowledge());
		Assert.Equal(10, Clock.Instance.inventory.GetResourceCount(Metal));
	}

	/// <summary>Payment takes the base's cell, then the bag for the rest, never part of a set; the
	/// retrieve event tells what left the base.</summary>
	[Fact]
	public void PaymentTakesTheBaseThenTheBagAndTellsWhatLeftTheBase()
	{
		PlayerSaveInfo info = Saved();
		// There are 3 chips at the base and 4 in the bag, 7 in all.
		info.TravelItems.Add(new ItemData(Chip, Item.ItemType.Resource, 4));
		Clock clock = Enter(info);
		Inventory inv = clock.inventory;
		int retrieved = 0;
		// Adds up the counts that the retrieve events report.
		inv.OnItemRetrieve += (sender, args) => retrieved += args.count;

		// CheckItem counts the base and the bag together, so 7 passes and 8 fails; CheckResource
		// fails for 4 against the base's 3.
		Assert.True(inv.CheckItem(Chip, Item.ItemType.Resource, 7));
		Assert.False(inv.CheckItem(Chip, Item.ItemType.Resource, 8));
		Assert.False(inv.CheckResource(Chip, 4));
		// The set needs 8 chips against 7 available, so it fails, and the 2 metal that could be
		// paid are not taken either.
		Assert.False(inv.RemoveResourceSet(new[] { new ReciepePrice(Metal, 2), new ReciepePrice(Chip, 8) }.ToList()));
		Assert.Equal(new[] { 10, 3, 4 }, new[] { Count(clock, Metal), Count(clock, Chip), InBag(Chip) });

		// Removing 5 takes the base's 3 and then 2 from the bag, but the event reports only the 3
		// that left the base.
		Assert.True(inv.RemoveItems(Chip, Item.ItemType.Resource, 5));
		Assert.Equal(new[] { 0, 2, 3 }, new[] { Count(clock, Chip), InBag(Chip), retrieved });
		Assert.True(inv.RemoveItems(Chip, Item.ItemType.Resource, 2));
		// Taking the bag's last 2 chips removes the entry from the bag instead of leaving a count
		// of 0.
		Assert.DoesNotContain(SaveController.Instance.CurrentInfo.TravelItems, d => d.ItemId == Chip);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>Mined seconds are replayed for the droids only as long as the generator's charge lasts.</summary>
	[Fact]
	public void MinedSecondsAreReplayedWhileTheChargeLasts()
	{
		Clock clock = Enter(Saved(b =>
		{
			// The charge lasts only 25 ticks, while 100 seconds are mined; program 1 has 2 droids.
			b.generatorCounter = 25;
			b.secondsMined = 100;
			b.droidWorkerTotal = 2;
			b.programList.Add(new ProgramData(1, 2));
		}));
		// 25 ticks of power: two payouts of 2 chips for 2 metal each.
		Assert.False(clock.generator.GeneratorState());
		// The generator is already off on entry. Two payouts took 4 metal and gave 4 chips, and
		// the mined seconds are cleared.
		Assert.Equal(new[] { 10 - 4, 3 + 4 }, new[] { Count(clock, Metal), Count(clock, Chip) });
		Assert.Equal(0, SaveController.Instance.CurrentInfo.baseState.secondsMined);
		// With no power, two ticks later the droid bay module is off.
		Ticks(2);
		Assert.False(clock.droidBay.GetModuleState());
		Assert.Empty(EngineHost.Exceptions);
	}
}
