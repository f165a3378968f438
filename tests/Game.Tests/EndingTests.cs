/*
 * Covers the endings and the game's remaining features through the engine host. Each test starts a
 * game through JourneyTests or loads the main menu, runs frames until a scene or object appears,
 * and clicks buttons by invoking onClick. It then checks the save info, the items held, the
 * recorded Steam calls and other side effects the host records. Reach and Go send the traveller to
 * a next stop that carries a chosen dialog, so the ending, review and cutscene screens start the
 * way the game starts them. EnterHall waits for the EndingHall scene before any check on the hall.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The endings and what is left of the game: each job from its start (an ending stop's dialog, a menu
/// button, a hotkey) through the scenes as the host builds them, then the rules they rest on.
/// </summary>
public class EndingTests : TestEngine
{
	/// <summary>
	/// Item and ending IDs, used both for live bag lookups and for the save's TravelItems. Harbour,
	/// Edge and Path are the endings 801, 802 and 803, whose texts are read as ending_801 and so
	/// on. They are also the order of hall.endingList, which the checks index as 0, 1 and 2.
	/// </summary>
	const int Memory = 514, Thanks = 513, Medkit = 40, Fist = 142, Harbour = 801, Edge = 802, Path = 803;

	/// <summary>Every stop ahead carries the dialog; the traveller goes to the next, whose dialog is read to its next button.</summary>
	static EventMapController Go(EventMapController map, int dialog)
	{
		// The true argument includes inactive children, so hidden stops also get the dialog.
		// Whichever stop comes next, the traveller arrives at one that carries it.
		foreach (MapNode node in map.parallax.GetComponentsInChildren<MapNode>(true))
			node.dialogID = dialog;
		// Travel only waits until CurrentNode changes. EndStop then waits for the new stop's
		// dialog to show its next button and clicks it once, which is what makes the dialog's
		// prefab appear.
		JourneyTests.Travel(map);
		JourneyTests.EndStop();
		return map;
	}

	/// <summary>
	/// The first stop's dialog must end before Go, because the next-stop button Travel clicks only
	/// shows once a stop is finished.
	/// </summary>
	static EventMapController Reach(int dialog)
	{
		EventMapController map = JourneyTests.NewGame();
		JourneyTests.EndStop();
		return Go(map, dialog);
	}

	static EndingHall EnterHall()
	{
		// Both conditions are needed: the scene name can change a frame before the hall component
		// exists. The extra frame lets the hall run a frame of its own before checks read it.
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "EndingHall" && Object.FindObjectOfType<EndingHall>() != null));
		EngineHost.RunFrame();
		return Object.FindObjectOfType<EndingHall>();
	}

	/// <summary>
	/// Invoking onClick calls the listeners directly, without raycasts or the Button's interactable
	/// flag, so a disabled button still reacts here.
	/// </summary>
	static void Click(Component c)
	{
		c.GetComponent<Button>().onClick.Invoke();
	}

	static void Click(string path)
	{
		// GameObject.Find takes a hierarchy path and returns null when nothing matches, so a
		// missing button throws here rather than failing an assertion.
		GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
	}

	/// <summary>
	/// Reads the live player's bag; a resource not held gives 0 instead of null.
	/// </summary>
	static int Count(EventMapController map, int id)
	{
		Item item = map.Player.Items.GetEquipment(id, Item.ItemType.Resource);
		return item == null ? 0 : item.GetCount();
	}

	/// <summary>
	/// Reads the save rather than the bag, and sums every resource entry with this ID, so a
	/// resource split over several entries adds up. For example, entries of 1 and 2 give 3.
	/// </summary>
	static int Held(int id)
	{
		return SaveController.Instance.CurrentInfo.TravelItems.Where(i => i.ItemId == id && i.Type == Item.ItemType.Resource).Sum(i => i.Count);
	}

	/// <summary>
	/// Follows an ending from its dialog through the ending screen into the hall, then TryAgain
	/// into a new line that keeps the ending's items.
	/// </summary>
	[Fact]
	public void EndingScreenRecordsTheEndingAndTheHallOpensItThenTriesAgain()
	{
		EventMapController map = Reach(Scenery.EndingDialog);
		EndingScreen screen = map.prefabHolderGlobal.GetComponentInChildren<EndingScreen>();
		EngineHost.RunFrame();
		// The ending screen blocks the pause menu while it is up.
		Assert.True(SaveController.Instance.menuBlock);
		Assert.Equal(1, Count(map, Harbour));
		Assert.Equal(1, Count(map, Memory));
		// Only the ending is checked in the save here; Memory's save entry is checked after the
		// hall opens.
		Assert.Equal(1, Held(Harbour));
		Transform next = screen.transform.Find("EndingContinue");
		// The continue button turns on only at the end of the screen's fade, which is why the
		// alpha is near full by then.
		Assert.True(EngineHost.RunUntil(() => next.gameObject.activeSelf));
		// Single fails on zero clips as well as on two, so the sting plays exactly once.
		Assert.Equal("ending_sting", screen.GetComponent<AudioSource>().Played.Single().name);
		Assert.True(screen.GetComponent<CanvasGroup>().alpha > 0.9f);
		Click(next);

		EndingHall hall = EnterHall();
		PlayerSaveInfo info = SaveController.Instance.CurrentInfo;
		// Arriving from an ending turns the hall on for later menus and marks the next run as a
		// new line. lastOpenedEndingID stays -1.
		Assert.True(info.enableEndingHall && info.isNewLine);
		Assert.Equal(-1, info.lastOpenedEndingID);
		Assert.Equal(1, Held(Memory));
		Ending harbour = hall.endingList[0];
		Assert.Equal("startTrigger", harbour.openAnimation.Triggers.Single());
		Assert.True(harbour.blockerImage.activeSelf);
		// Harbour's blocker stays up while its open animation runs and is gone 40 frames later.
		// The endings not held keep theirs.
		EngineHost.RunFrames(40);
		Assert.False(harbour.blockerImage.activeSelf);
		Assert.True(hall.endingList[1].blockerImage.activeSelf);
		// Entered from an ending, the hall offers TryAgain inside buttonHolder (the button's
		// grandparent) instead of the main-menu button.
		Assert.Null(GameObject.Find("HallMainMenu"));
		Assert.Same(hall.buttonHolder, GameObject.Find("TryAgain").transform.parent.parent);
		Click(harbour);
		// With Harbour the only ending held, paging forward lands on it again, so the texts are
		// still ending 801's.
		hall.ShowNextEnding();
		Assert.Equal(Language.Get("ending_801"), hall.name.text);
		Assert.Equal(Language.Get("ending_801_summary"), hall.summ.text);

		Click("TryAgain");
		map = JourneyTests.EnterMap(null);
		// The map that TryAgain opens starts the new-line dialog, and both ending items are still
		// in the bag.
		Assert.Equal(Scenery.NewLineDialog, DialogController.Instance.CurrentDialog.Id);
		Assert.Equal(1, Count(map, Harbour));
		Assert.Equal(1, Count(map, Memory));
		ChapterNaming title = null;
		// The chapter title is spawned some frames after the map starts, so it is polled for
		// instead of read at once.
		Assert.True(EngineHost.RunUntil(() => (title = map.prefabHolderGlobal.GetComponentInChildren<ChapterNaming>()) != null));
		EngineHost.RunFrames(45);
		Assert.True(title.GetComponent<CanvasGroup>().alpha > 0.9f);
		EngineHost.RunFrames(90);
		// Compared with == rather than Assert.Null, because Unity's overloaded == is what reports
		// a destroyed object as null.
		Assert.True(title == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>From the main menu the hall opens the endings held, its hint tooltip shows on a locked
	/// one, paging skips it both ways, and opening it again gives no second memory.</summary>
	[Fact]
	public void HallFromTheMainMenuOpensTheHeldEndingsAndPagesThem()
	{
		EngineHost.LoadScene("MainMeny");
		PlayerSaveInfo info = SaveController.Instance.CurrentInfo;
		// The save is set up directly: the hall is enabled and Harbour and Path are held, while
		// Edge is not.
		info.enableEndingHall = true;
		info.TravelItems.Add(new ItemData(Harbour, Item.ItemType.Resource, 1));
		info.TravelItems.Add(new ItemData(Path, Item.ItemType.Resource, 1));
		EngineHost.RunFrames(3);
		Click("Canvas/Menu/KrevetRoot/EndingHall");
		EndingHall hall = EnterHall();
		Assert.Null(GameObject.Find("TryAgain"));
		Ending[] endings = hall.endingList.ToArray();
		// In list order 801, 802, 803, only Edge, which is not held, keeps its blocker and a
		// non-interactable button.
		Assert.Equal(new[] { false, true, false }, endings.Select(e => e.blockerImage.activeSelf));
		Assert.False(endings[1].GetComponent<Button>().interactable);

		// The tooltip with the hint appears only for a locked ending. It lights the blocker's
		// first child, is destroyed a frame after HideTooltip, and never appears for an unlocked
		// ending.
		endings[1].ShowTooltip();
		Assert.Equal(Language.Get("ending_802_hint"), hall.GetComponentInChildren<EndingTooltip>().GetComponentInChildren<Text>().text);
		Assert.True(endings[1].blockerImage.transform.GetChild(0).gameObject.activeSelf);
		endings[1].HideTooltip();
		EngineHost.RunFrame();
		Assert.Null(hall.GetComponentInChildren<EndingTooltip>());
		endings[0].ShowTooltip();
		Assert.Null(hall.GetComponentInChildren<EndingTooltip>());

		Click(endings[0]);
		// Paging skips the locked Edge both ways: from 801 the next ending is 803, then 801 again
		// (its keys text), and the previous one is 803.
		hall.ShowNextEnding();
		Assert.Equal(Language.Get("ending_803"), hall.name.text);
		hall.ShowNextEnding();
		Assert.Equal(Language.Get("ending_801_keys"), hall.keys.text);
		hall.ShowPrevEnding();
		Assert.Equal(Language.Get("ending_803"), hall.name.text);
		hall.CloseEndingWindow();
		Assert.False(hall.rootWindow.activeSelf);

		Click("HallMainMenu");
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMeny"));
		EngineHost.RunFrames(3);
		Click("Canvas/Menu/KrevetRoot/EndingHall");
		EnterHall();
		// After two hall visits the save still holds exactly one Memory entry.
		Assert.Single(info.TravelItems, i => i.ItemId == Memory);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>The pause menu overlays the hall with its close button; the final ending's cutscene
	/// fades, shows its text, then the credits, then leads to the hall, which opens that ending.</summary>
	[Fact]
	public void PauseMenuOverlaysTheHallAndTheFinalCutsceneLeadsToTheHall()
	{
		EventMapController map = JourneyTests.NewGame();
		SaveController.Instance.CurrentInfo.enableEndingHall = true;
		Input.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(3);
		// The pause menu's hall is spawned inside the EscapeMenu clone, and its destroyButton
		// removes it after a frame.
		Click("Canvas/EscapeMenu(Clone)/KrevetRoot/EndingHall");
		EngineHost.RunFrame();
		GameObject hall = GameObject.Find("Canvas/EscapeMenu(Clone)/EndingHall(Clone)");
		Click(hall.GetComponent<EndingHall>().destroyButton.transform);
		EngineHost.RunFrame();
		Assert.True(hall == null);
		// Continue closes the pause menu so that the first stop's dialog can be ended.
		Click("Canvas/EscapeMenu(Clone)/KrevetRoot/Continue");
		JourneyTests.EndStop();

		Go(map, Scenery.FinalDialog);
		EndCutscene cutscene = map.prefabHolderGlobal.GetComponentInChildren<EndCutscene>();
		EngineHost.RunFrames(30);
		// Part way through, the black fade is about half opaque.
		Assert.InRange(cutscene.blackFade.color.a, 0.4f, 0.6f);
		EngineHost.RunFrames(45);
		Assert.True(cutscene.animationParent.activeSelf);
		Assert.InRange(cutscene.animationParent.GetComponentInChildren<Light>().intensity, 0.1f, 4.9f);
		// By the time the button shows, the text is fully visible and the light has been
		// destroyed.
		Assert.True(EngineHost.RunUntil(() => cutscene.button.activeSelf));
		Assert.Equal(1f, cutscene.textGroup.alpha);
		Assert.Null(cutscene.animationParent.GetComponentInChildren<Light>());
		// The first click swaps the text for the credits and relabels the button with menu_button.
		// The second click leads to the hall, where the second ending is unlocked.
		Click(cutscene.button.transform);
		Assert.True(cutscene.creditsObject.activeSelf);
		Assert.False(cutscene.textGroup.gameObject.activeSelf);
		Assert.Equal(Language.Get("menu_button"), cutscene.button.GetComponentInChildren<Text>().text);
		Click(cutscene.button.transform);
		Assert.False(EnterHall().endingList[1].blockerImage.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// A base spawned on the map lands once, on the map's layer, and then loads the lobby without
	/// further input.
	/// </summary>
	[Fact]
	public void BaseLandsOnTheMapAndTakesTheTravellerHome()
	{
		EventMapController map = JourneyTests.NewGame();
		BaseSpawner spawner = map.parallax.baseSpawner;
		spawner.SpawnBase();
		// Calling SpawnBase twice still leaves a single base clone among the spawner's children.
		spawner.SpawnBase();
		Transform landed = spawner.transform.GetChild(spawner.transform.childCount - 1);
		Assert.Equal("BasePrefabJourney(Clone)", landed.name);
		Assert.Equal(1, spawner.GetComponentsInChildren<Transform>().Count(t => t.name == landed.name));
		// The base's first child takes the parallax's layer, so it renders with the map.
		Assert.Equal(map.parallax.gameObject.layer, landed.GetChild(0).gameObject.layer);
		EngineHost.RunFrames(15);
		// 15 frames in, the landing has brought the base into this range of local y.
		Assert.InRange(landed.localPosition.y, 4000f, 4999f);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "LobbyScene"));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Steam calls are recorded by the test's SteamUserStats; with noSteamVersion set, the same
	/// calls record nothing.
	/// </summary>
	[Fact]
	public void AchievementsRecordTheGamesCallsAndNothingWithoutSteam()
	{
		// Clears whatever earlier tests recorded, so the lists below hold only this test's calls.
		SteamUserStats.Reset();
		EventMapController map = JourneyTests.NewGame();
		AchievementStats stats = SaveController.Instance.CurrentInfo.achievementStats;
		// Adding resource 172 is what yields ACH_CHARACTER, which comes first in the recorded
		// order.
		map.Player.Items.AddEquipment(new ItemData(172, Item.ItemType.Resource, 1));
		for (int i = 0; i < 10; i++)
			stats.AddBattleVictory();
		// Ten victories record BATTLES_WON as 10 and ACH_10_BATTLES. Damage of 260 records
		// ACH_250_DAMAGE.
		stats.AddDamageGot(260);
		stats.AddDefeatedEnemy(MonsterVisual.BanditRed);
		// Three calls of 30 leave NON_BATTLE_DAMAGE recorded as 60, and ACH_NON_BATTLE_DAMAGE
		// comes last in the list.
		stats.AddNonBattleDamage(30);
		stats.AddNonBattleDamage(30);
		stats.AddNonBattleDamage(30);
		stats.AddObjectInteraction();
		Assert.Equal(new[] { "ACH_CHARACTER", "ACH_10_BATTLES", "ACH_250_DAMAGE", "ACH_NON_BATTLE_DAMAGE" }, SteamUserStats.Achievements);
		Assert.Equal(10, SteamUserStats.Stats["BATTLES_WON"]);
		Assert.Equal(60, SteamUserStats.Stats["NON_BATTLE_DAMAGE"]);
		Assert.Equal(1, SteamUserStats.Stats["BANDIT_RED"]);
		Assert.Equal(1, SteamUserStats.Stats["OBJECTS_INTERACTED"]);

		SteamUserStats.Reset();
		// From here on the same kinds of calls, and ending a stop, leave the stats, the
		// achievements and the store count empty.
		SteamManager.GetInstance().noSteamVersion = true;
		map.Player.Items.AddEquipment(new ItemData(174, Item.ItemType.Resource, 1));
		stats.AddBattleVictory();
		stats.AddObjectInteraction();
		JourneyTests.EndStop();
		Assert.Empty(SteamUserStats.Stats);
		Assert.Empty(SteamUserStats.Achievements);
		Assert.Equal(0, SteamUserStats.StoreCount);
	}

	/// <summary>Buy opens the store each click but thanks once; review thanks and closes; later closes;
	/// not buying goes to the main menu; without Steam the window goes at once.</summary>
	[Fact]
	public void ReviewWindowThanksOnceAndOpensTheStore()
	{
		// Buy opens the store on each click but gives Thanks once per window; the window stays
		// until ReviewLater destroys it a frame later.
		EventMapController map = Reach(Scenery.ReviewDialog);
		Transform window = map.prefabHolderGlobal.GetComponentInChildren<SteamReviewWindow>().transform;
		EngineHost.RunFrame();
		Click(window.Find("Buy"));
		Click(window.Find("Buy"));
		Assert.Equal(1, Count(map, Thanks));
		Assert.Equal(new[] { "steam://store/610310", "steam://store/610310" }, EngineHost.OpenedUrls);
		Click(window.Find("ReviewLater"));
		EngineHost.RunFrame();
		Assert.True(window == null);

		// False puts the new window under prefabHolderGlobal, where it is looked up.
		map.InstantiatePrefab(EndingPrefabs.ReviewWindow, false);
		window = map.prefabHolderGlobal.GetComponentInChildren<SteamReviewWindow>().transform;
		Click(window.Find("Review"));
		EngineHost.RunFrame();
		// Review gives this window's Thanks, making 2 in all, opens the store a third time and
		// closes the window.
		Assert.Equal(2, Count(map, Thanks));
		Assert.Equal(3, EngineHost.OpenedUrls.Count);
		Assert.True(window == null);

		// Without Steam the window removes itself within two frames. The flag is reset before the
		// last window so that NotBuy can be clicked.
		SteamManager.GetInstance().noSteamVersion = true;
		map.InstantiatePrefab(EndingPrefabs.ReviewWindow, false);
		EngineHost.RunFrames(2);
		Assert.Null(map.prefabHolderGlobal.GetComponentInChildren<SteamReviewWindow>());
		SteamManager.GetInstance().noSteamVersion = false;
		map.InstantiatePrefab(EndingPrefabs.ReviewWindow, false);
		Click(map.prefabHolderGlobal.GetComponentInChildren<SteamReviewWindow>().transform.Find("NotBuy"));
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMeny"));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>The menu's buttons click; the bag's pick-up sound plays once for a batch; the base's
	/// unload sound. (The battle tests cover the music's crossfade, the lobby's the jukebox.)</summary>
	[Fact]
	public void ButtonsTheBagAndTheBasePlayTheirClips()
	{
		EngineHost.LoadScene("MainMeny");
		// The button is fetched before the first frame runs; its sound is checked after a frame.
		Button newGame = GameObject.Find("Canvas/Menu/KrevetRoot/NewGame").GetComponent<Button>();
		EngineHost.RunFrame();
		newGame.onClick.Invoke();
		// Same checks that the played clip is the exact clip the ButtonSound holds for clicks.
		Assert.Same(newGame.GetComponent<ButtonSound>().onClick, newGame.GetComponent<AudioSource>().Played.Single());
		SaveController.Instance.OnStartNewGame();
		EventMapController map = JourneyTests.EnterMap(null);
		map.Player.Items.AddEquipment(new ItemData(Medkit, Item.ItemType.Equipment, 1));
		// Two medkits added in the same frame play the pick-up sound once; the third, 20 frames
		// later, plays it again, giving 2.
		map.Player.Items.AddEquipment(new ItemData(Medkit, Item.ItemType.Equipment, 1));
		EngineHost.RunFrames(20);
		map.Player.Items.AddEquipment(new ItemData(Medkit, Item.ItemType.Equipment, 1));
		Assert.Equal(2, map.uiSounds.aSource.Played.Count(c => c == map.uiSounds.additem));

		map.OnReturnToHouse();
		// Clock.Instance being set is the sign that the lobby has loaded.
		Assert.True(EngineHost.RunUntil(() => Clock.Instance != null));
		LobbyAudio lobby = Object.FindObjectOfType<LobbyAudio>();
		lobby.PlayUnload();
		Assert.Same(lobby.unload, lobby.aSource.Played.Single());
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Analytics events sent along a session: start, a finished stop, an item taken, entering the
	/// lobby and the exit.
	/// </summary>
	[Fact]
	public void AnalyticsRecordTheSessionStopsItemsTheBaseAndTheExit()
	{
		EventMapController map = JourneyTests.NewGame();
		// The stop's name is captured before EndStop, because NodeComplete is sent with it.
		string stop = DialogController.Instance.CurrentDialog.Name;
		JourneyTests.EndStop();
		map.Player.Items.AddEquipment(new ItemData(Medkit, Item.ItemType.Equipment, 1));
		map.OnReturnToHouse();
		Assert.True(EngineHost.RunUntil(() => Clock.Instance != null));
		Input.PressKey(KeyCode.Escape);
		EngineHost.RunFrame();
		Click("Canvas/EscapeMenu(Clone)/KrevetRoot/Exit");
		Click("Canvas/EscapeMenu(Clone)/Confirm/Yes");
		// The item event holds the localized item name and the count.
		string[] expected = { "StartSession", "NodeComplete " + stop, "JourneyEquipment " + Language.Get("eq_medkit") + " 1", "EnterLobby", "EndSession" };
		// Filtering by expected.Contains keeps the order and any repeats, so other events may come
		// in between, but each expected event must appear exactly once and in this order.
		Assert.Equal(expected, StarStoryAnalytics.Instance.sent.Where(expected.Contains));
	}

	/// <summary>The menu's floating title and scrolling background, the loading screen, the ending screen's
	/// glowing button, flash and particles, the hall's glow, the base's blur and walking character change
	/// what they drive as frames run.</summary>
	[Fact]
	public void VisualScriptsDriveTheirObjects()
	{
		EngineHost.LoadScene("MainMeny");
		Transform title = GameObject.Find("Canvas/Title").transform;
		FreeParallax back = Object.FindObjectOfType<FreeParallax>();
		Transform stars = back.Elements[0].GameObjects[0].transform;
		// While Left Arrow is held, the background speed reads 15, its first element moves to
		// positive x and the cloud drifts at 0.1. The title has also left y 0.
		Input.HoldKey(KeyCode.LeftArrow, true);
		EngineHost.RunFrames(12);
		Assert.NotEqual(0f, title.localPosition.y);
		Assert.Equal(15f, back.Speed);
		Assert.True(stars.localPosition.x > 0);
		Assert.Equal(0.1f, back.GetComponent<FreeParallaxDemo>().cloud.GetComponent<Rigidbody2D>().velocity.x);
		Input.HoldKey(KeyCode.LeftArrow, false);

		SaveController.Instance.OnStartNewGame();
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
		EngineHost.RunFrames(30);
		Assert.InRange(Object.FindObjectOfType<LoadingProgress>().img.fillAmount, 0.4f, 0.6f);
		// The percent sign is trimmed before parsing; both the bar and the number read about half,
		// 30 frames into loading.
		Assert.InRange(int.Parse(Object.FindObjectOfType<LoadingText>().GetComponent<Text>().text.TrimEnd('%')), 40, 60);
		EventMapController map = JourneyTests.EnterMap(null);
		JourneyTests.EndStop();
		Go(map, Scenery.EndingDialog);
		EndingScreen screen = map.prefabHolderGlobal.GetComponentInChildren<EndingScreen>();
		EngineHost.RunFrames(10);
		// The ending screen's light dims below 7 and is destroyed within 60 frames.
		Assert.True(screen.GetComponentInChildren<Light>().intensity < 7f);
		EngineHost.RunFrames(50);
		Assert.Null(screen.GetComponentInChildren<Light>());
		Transform glow = screen.transform.Find("EndingContinue/Glow");
		EngineHost.RunFrames(10);
		Image pulse = glow.GetChild(0).GetComponent<Image>();
		// The continue button's Glow gains two children; the first is a pulse that fades while it
		// grows past scale 1.
		Assert.Equal(2, glow.childCount);
		Assert.True(pulse.color.a < 1f && pulse.transform.localScale.x > 1f);
		Assert.True(EngineHost.RunUntil(() => screen.GetComponentInChildren<ParticleSystem>() == null, 40));

		Click(screen.transform.Find("EndingContinue"));
		EndingHall hall = EnterHall();
		Image hallGlow = hall.transform.Find("Glow").GetComponent<Image>();
		EngineHost.RunFrames(10);
		// The hall's glow pulses between the extremes of its alpha.
		Assert.InRange(hallGlow.color.a, 0.2f, 0.8f);

		Click("TryAgain");
		JourneyTests.EnterMap(null).OnReturnToHouse();
		Assert.True(EngineHost.RunUntil(() => Clock.Instance != null));
		EngineHost.RunFrame();
		Click("Canvas/Buttons/Bike");
		EngineHost.RunFrames(8);
		// Opening the Bike screen animates the blur material's _Size into this range within 8
		// frames, and the lobby character is sent the idle trigger.
		Assert.InRange(GameObject.Find("Canvas/BlurredBack").GetComponent<Image>().material.GetFloat("_Size"), 0.5f, 2.5f);
		Assert.Contains("idle", Object.FindObjectOfType<LobbyCharAnimator>().GetComponent<Animator>().Triggers);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A tap beside a tooltip removes it and passes the click to the OS; a delayed button waits
	/// before its next click; a lobby case icon shows its tooltip and goes on click; a home's entry calls
	/// back; a text follows a language switch when refreshed.</summary>
	[Fact]
	public void UiHelpersRemoveTooltipsDelayClicksAndRefreshTexts()
	{
		EventMapController map = JourneyTests.NewGame();
		tooltipcontroller tips = map.tooltipController;
		tips.ShowScrapTooltip();
		// The scrap hint is added as GoldLabel's last child.
		Assert.Equal("ScrapHint(Clone)", map.GoldLabel.transform.GetChild(map.GoldLabel.transform.childCount - 1).name);
		tips.ShowRequirementTooltip(DataBaseManager.GetElement(13, DataType.Resources) as Resource);
		EngineHost.RunFrame();
		// Opening another tooltip removes the scrap hint, which leaves GoldLabel with no children.
		Assert.Equal(0, map.GoldLabel.transform.childCount);
		Assert.NotNull(Object.FindObjectOfType<RequirementTooltip>());
		// The click count is taken first, so only the clicks raised by the remover are checked.
		int clicks = MouseOperations.Raised.Count;
		TooltipRemover remover = Object.FindObjectOfType<TooltipRemover>();
		Click(remover);
		// The remover turns its raycast target off for a moment and back on after two frames. It
		// raises exactly one OS event, carrying both LeftDown and LeftUp.
		Assert.False(remover.img.raycastTarget);
		EngineHost.RunFrames(2);
		Assert.True(remover.img.raycastTarget);
		Assert.Null(Object.FindObjectOfType<RequirementTooltip>());
		Assert.Equal(MouseOperations.MouseEventFlags.LeftDown | MouseOperations.MouseEventFlags.LeftUp, MouseOperations.Raised.Skip(clicks).Single());

		Text title = map.prefabHolderGlobal.gameObject.AddComponent<Text>();
		TextLocale locale = title.gameObject.AddComponent<TextLocale>();
		locale.textKey = "menu_button";
		// The frame lets TextLocale start before the language switch; UpdateLocale then sets the
		// English text.
		EngineHost.RunFrame();
		Language.SwitchLanguage(LanguageCode.EN);
		locale.UpdateLocale();
		Assert.Equal("Main menu", title.text);

		map.OnReturnToHouse();
		Assert.True(EngineHost.RunUntil(() => Clock.Instance != null));
		EngineHost.RunFrame();
		CaseElementLobby icon = Object.FindObjectOfType<CaseElementLobby>();
		icon.SetupNewItem(DataBaseManager.GetElement(3, DataType.Cases) as Case);
		icon.ShowTooltip();
		// The tooltip shows the case's localized name. Clicking the icon destroys both the icon
		// and the tooltip by the next frame.
		Assert.Equal(Language.Get("case_supply"), Object.FindObjectOfType<CaseTooltip>().name.text);
		Click(icon);
		EngineHost.RunFrame();
		Assert.True(icon == null);
		Assert.Null(Object.FindObjectOfType<CaseTooltip>());

		HouseSelectElement house = Object.FindObjectOfType<HouseSelectElement>();
		bool chosen = false;
		// OnCreate sets the label and the callback that a click invokes.
		house.OnCreate("Home", () => chosen = true);
		Click(house);
		Assert.True(chosen);
		Assert.Equal("Home", house.Label.text);

		Button delayed = Build.Button("Delayed", house.transform, null);
		delayed.gameObject.AddComponent<ButtonDelay>();
		EngineHost.RunFrame();
		// ButtonDelay makes the button non-interactable on a click and interactable again within
		// 16 frames.
		delayed.onClick.Invoke();
		Assert.False(delayed.interactable);
		EngineHost.RunFrames(16);
		Assert.True(delayed.interactable);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>The developer's hotkeys (with Left Ctrl) change the time scale in steps, grant the fist and
	/// the truths, show the current dialog, and their message fades; the test scripts beside them run.</summary>
	[Fact]
	public void DeveloperHotkeysAndTestScriptsRunOnTheMap()
	{
		EventMapController map = JourneyTests.NewGame();
		TestingFeatures testing = Object.FindObjectOfType<TestingFeatures>();
		Transform left = testing.transform.Find("TestLeft");
		// Left Control stays held for every hotkey below.
		Input.HoldKey(KeyCode.LeftControl, true);
		Input.PressKey(KeyCode.Equals);
		EngineHost.RunFrame();
		Assert.Equal(1.5f, Time.timeScale);
		Assert.Equal("Time x1.5", testing.text.text);
		Assert.Equal(1f, testing.cg.alpha);
		// A hotkey right after another is ignored: Minus leaves the scale at 1.5. Ten frames later
		// the same key takes it back to 1.
		Input.PressKey(KeyCode.Minus);
		EngineHost.RunFrame();
		Assert.Equal(1.5f, Time.timeScale);
		EngineHost.RunFrames(10);
		Input.PressKey(KeyCode.Minus);
		EngineHost.RunFrame();
		Assert.Equal(1f, Time.timeScale);
		EngineHost.RunFrames(10);
		Input.PressKey(KeyCode.Backspace);
		EngineHost.RunFrame();
		Assert.NotNull(map.Player.Items.GetEquipment(Fist, Item.ItemType.Equipment));
		// Backspace gives the fist as equipment and one each of resources 475 to 478.
		Assert.Equal(4, new[] { 475, 476, 477, 478 }.Count(id => Count(map, id) == 1));
		EngineHost.RunFrames(10);
		Input.PressKey(KeyCode.Backslash);
		EngineHost.RunFrame();
		// The message shows the current dialog's name followed by (1).
		Assert.Equal("Active dialog: " + DialogController.Instance.CurrentDialog.Name + "(1)", testing.text.text);
		Input.HoldKey(KeyCode.LeftControl, false);
		// With the message idle for 125 frames, its group fades fully out.
		EngineHost.RunFrames(125);
		Assert.Equal(0f, testing.cg.alpha);

		Assert.Equal(0.5f, testing.transform.Find("FillTest").GetComponent<Image>().fillAmount);
		// TestLeft was captured at the start; by now it has moved left past -150.
		Assert.True(left.localPosition.x < -150f);
		Assert.StartsWith("FPS: ", testing.transform.Find("Fps").GetComponent<Text>().text);
		// The dialog's line is captured first to check that the typing test leaves it unchanged.
		string line = DialogController.Instance.DialogHud.ReplicaLabel.text;
		Input.PressKey(KeyCode.Space);
		EngineHost.RunFrames(15);
		// Space starts the printer test, which types into its own label; 60 frames later the
		// dialog's replica is still the same.
		Assert.StartsWith("This is a new", DialogController.Instance.DialogHud.transform.Find("PrinterTest").GetComponent<Text>().text);
		EngineHost.RunFrames(60);
		Assert.Equal(line, DialogController.Instance.DialogHud.ReplicaLabel.text);
		Assert.Empty(EngineHost.Exceptions);
	}
}
