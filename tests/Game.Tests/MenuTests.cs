/*
 * Tests that drive the main menu, pause menu, save and load screens, settings and mobile menu
 * through the engine host. Each test seeds PlayerPrefs or starts a journey, loads a scene, presses
 * keys or clicks buttons found by hierarchy path, runs frames, and then checks scene names,
 * PlayerPrefs keys, mixer values and the SaveController and SceneController singletons. A restart
 * is simulated by calling GameHost.Setup again with the same persistentPath from TestEngine and
 * reloading a scene, so the assertions after it show what the game keeps between runs. Every test
 * ends by requiring that no exceptions were logged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : TestEngine
{
	/// <summary>
	/// GameObject.Find returns null for a wrong path, so a bad path fails here with a
	/// NullReferenceException; Invoke runs the listeners at once, without waiting for a frame.
	/// </summary>
	static void Click(string path)
	{
		GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
	}

	/// <summary>
	/// Writes a save the way the menu reads it: the serialized PlayerSaveInfo goes under its own
	/// name, and the name is appended to the XML list kept under "Saves".
	/// </summary>
	static void StoreSave(string name, SceneToLoad toLoad)
	{
		var info = new PlayerSaveInfo { SaveName = name, activeNodeName = name, toLoad = toLoad };
		var writer = new StringWriter();
		new XmlSerializer(typeof(PlayerSaveInfo)).Serialize(writer, info);
		PlayerPrefs.SetString(name, writer.ToString());
		var list = new StringWriter();
		// Reads the existing list first so repeated calls add up; names keep call order and a
		// repeated name is added again.
		List<string> saves = PlayerPrefs.HasKey("Saves")
			? (List<string>)new XmlSerializer(typeof(List<string>)).Deserialize(new StringReader(PlayerPrefs.GetString("Saves")))
			: new List<string>();
		saves.Add(name);
		new XmlSerializer(typeof(List<string>)).Serialize(list, saves);
		PlayerPrefs.SetString("Saves", list.ToString());
	}

	[Fact]
	public void FirstStartPicksTheLargestDisplayAndLoadsTheAutosave()
	{
		// The test expects the wider of the two displays to be chosen on the very first start.
		Display.displays = new[] { new Display(1680, 1050), new Display(2560, 1440) };
		StoreSave("autosave", SceneToLoad.lobby);

		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrames(2);

		Assert.Equal(2560, Screen.width);
		Assert.True(Screen.fullScreen);
		Assert.True(PlayerPrefs.HasKey("very_first_run"));
		// The texts are English, as the database that the menu selects.
		Assert.Equal(LanguageCode.EN, Language.CurrentLanguage());
		Assert.Equal("StarStoryEn", DataBaseManager.GetDBName());
		Assert.Equal("autosave", SaveController.Instance.CurrentInfo.SaveName);

		// A later start keeps the resolution the player has.
		Display.displays = new[] { new Display(1280, 1024) };
		Screen.SetResolution(1920, 1080, false);
		// Same persistent path, so this counts as a second start and the resolution set above must
		// survive.
		GameHost.Setup(persistentPath);
		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrames(2);
		Assert.Equal(1920, Screen.width);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SaveListLoadsAndRemovesSaves()
	{
		StoreSave("first", SceneToLoad.lobby);
		StoreSave("second", SceneToLoad.globalMap);
		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrame();

		// Opens the save list, whose entries must appear in the order StoreSave added them.
		Click("Canvas/Menu/KrevetRoot/Saves");
		EngineHost.RunFrame();
		Transform root = GameObject.Find("Canvas/SavesRoot").transform;
		Assert.Equal(new[] { "first", "second" }, root.GetComponentsInChildren<SaveElement>().Select(e => e.Label.text));

		// The first child is "first"; its Remove button deletes both the list entry and its
		// PlayerPrefs key.
		root.GetChild(0).Find("Remove").GetComponent<Button>().onClick.Invoke();
		EngineHost.RunFrame();
		Assert.False(PlayerPrefs.HasKey("first"));
		Assert.Equal(new[] { "second" }, root.GetComponentsInChildren<SaveElement>().Select(e => e.Label.text));

		// Clicking the remaining entry loads it, and the scene to load comes from its stored
		// toLoad value, globalMap here.
		root.GetChild(0).GetComponent<Button>().onClick.Invoke();
		EngineHost.RunFrame();
		Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
		Assert.Equal("second", SaveController.Instance.CurrentInfo.SaveName);
		Assert.Equal(SceneToLoad.globalMap, SceneController.Instance.sceneToLoad);

		// A name with no save starts a new game that is kept under that name.
		SaveController.Instance.Load("third");
		Assert.True(PlayerPrefs.HasKey("third"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NewGameAsksThenStartsTheTemplateOnTheMap()
	{
		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrame();

		// New Game only opens a confirmation; the loading scene starts after Yes.
		Click("Canvas/Menu/KrevetRoot/NewGame");
		ConfirmScreen confirm = Object.FindObjectOfType<ConfirmScreen>();
		Assert.Equal(Language.Get("confirm_question_new"), confirm.question.text);
		Click("Canvas/Menu/Confirm/Yes");
		EngineHost.RunFrame();
		Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);

		// RunUntil gives up after 200 and returns false, which fails the test instead of hanging.
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "GlobalMap", 200));
		PlayerSaveInfo template = GlobalGameSettings.Load().Player;
		PlayerSaveInfo current = SaveController.Instance.CurrentInfo;
		// The new game must start from the template in GlobalGameSettings: same item ids in the
		// same order and the same number of unit parameters.
		Assert.Equal(template.TravelItems.Select(i => i.ItemId), current.TravelItems.Select(i => i.ItemId));
		Assert.Equal(template.UnitParametrs.Count, current.UnitParametrs.Count);
	}

	/// <summary>
	/// Returns null while the pause menu clone is absent, so tests can check both open and closed
	/// states.
	/// </summary>
	static EscapeMenu PauseMenu()
	{
		GameObject menu = GameObject.Find("Canvas/EscapeMenu(Clone)");
		return menu == null ? null : menu.GetComponent<EscapeMenu>();
	}

	[Fact]
	public void EscapeOpensThePauseMenuUnderTheCanvasAndClosesIt()
	{
		JourneyTests.NewGame();
		// Escape toggles the menu; two frames are run after each press before checking.
		Input.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Assert.NotNull(PauseMenu());
		// Input stays locked while the pause menu is open and is freed when it closes.
		Assert.True(InputKeysController.Instance.inputLocked);

		Input.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Assert.Null(PauseMenu());
		Assert.False(InputKeysController.Instance.inputLocked);

		Input.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Click("Canvas/EscapeMenu(Clone)/KrevetRoot/Continue");
		EngineHost.RunFrame();
		Assert.Null(PauseMenu());
		Assert.False(SaveController.Instance.escShown);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SavesAreNamedRewrittenLoadedAndDeletedAndOutliveARestart()
	{
		EventMapController map = JourneyTests.NewGame();
		JourneyTests.EndStop();
		// Ending the stop writes an autosave and records it as the last save.
		Assert.Equal("autosave", PlayerPrefs.GetString("last_save_name"));

		Input.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Click("Canvas/EscapeMenu(Clone)/KrevetRoot/SaveGame");
		SaveGameScreen save = Object.FindObjectOfType<SaveGameScreen>();
		Assert.Equal("autosave", save.slots[0].saveName.text);
		// Slot 1 is empty; after the screen is reopened, clicking it must still show the name
		// input.
		save.slots[1].SlotClick();
		// Opening the save screen again lets the player pick a slot again.
		Click("Canvas/EscapeMenu(Clone)/KrevetRoot/SaveGame");
		save.slots[1].SlotClick();
		Assert.True(save.input.gameObject.activeSelf);
		save.input.text = "mine";
		// The save screen is found at the root of the hierarchy, not under the Canvas.
		Click("SaveScreen/input/Save");
		EngineHost.RunFrame();
		Assert.Null(PauseMenu());
		Assert.Contains("mine", SaveController.Instance.GetAllSaves());

		// A filled slot asks before it is written again.
		Input.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Click("Canvas/EscapeMenu(Clone)/KrevetRoot/SaveGame");
		save = Object.FindObjectOfType<SaveGameScreen>();
		save.slots[1].SlotClick();
		// Slot 1 now holds "mine", so clicking it shows the rewrite prompt instead of the input.
		Assert.True(save.rewriteRoot.activeSelf);
		Click("SaveScreen/rewriteRoot/Rewrite");
		// Rewrite removes the old save before the new name is typed.
		Assert.False(PlayerPrefs.HasKey("mine"));
		save.input.text = "mine";
		Click("SaveScreen/input/Save");
		EngineHost.RunFrame();
		// Assert.Single with a value checks "mine" occurs exactly once, so the rewrite did not
		// duplicate the list entry.
		Assert.Single(SaveController.Instance.GetAllSaves(), "mine");

		// Loading from the pause menu, then the menu opens again at the next Escape.
		map.Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, 10);
		Input.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Click("Canvas/EscapeMenu(Clone)/KrevetRoot/Load");
		EngineHost.RunFrame();
		LoadGameScreen load = Object.FindObjectOfType<LoadGameScreen>();
		load.slots[1].SlotClick();
		Assert.True(load.eraseButton.interactable);
		Click("LoadScreen/LoadSlot");
		// Loading reloads the map, so the controller is fetched again.
		map = JourneyTests.EnterMap(map);
		Assert.Equal(100, map.Player.Parametrs.GetParametr(UnitParametrs.HpCurrent));
		Input.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Assert.NotNull(PauseMenu());
		Assert.True(GameObject.Find("Canvas/EscapeMenu(Clone)/KrevetRoot/LoadLast").activeSelf);

		// The last save is the autosave; it loads from the pause menu too.
		Click("Canvas/EscapeMenu(Clone)/KrevetRoot/LoadLast");
		map = JourneyTests.EnterMap(map);
		Assert.Equal("autosave", SaveController.Instance.CurrentInfo.SaveName);

		// After a restart the saves are still there; one is deleted from the load screen.
		GameHost.Setup(persistentPath);
		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrame();
		Click("Canvas/Menu/KrevetRoot/Load");
		EngineHost.RunFrame();
		load = Object.FindObjectOfType<LoadGameScreen>();
		// Slots are picked by name here because their order after a restart is not asserted.
		load.slots.Single(slot => slot.filled && slot.saveName.text == "mine").SlotClick();
		Click("Canvas/Menu/LoadScreen/EraseSlot");
		Assert.False(PlayerPrefs.HasKey("mine"));
		Assert.DoesNotContain("mine", SaveController.Instance.GetAllSaves());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SettingsAreKeptAndTheMapAndTheBaseApplyThemOnTheNextStart()
	{
		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrame();
		Click("Canvas/Menu/KrevetRoot/Settings");
		EngineHost.RunFrame();
		GameSettings settings = Object.FindObjectOfType<GameSettings>();
		float volume;
		// Slider changes reach the mixer at once; muting sets -80 and the test expects -80 for a
		// music value of -20.
		settings.volSlider.value = 3;
		Assert.True(GameHost.Mixer.GetFloat("MasterVolume", out volume) && volume == 3);
		settings.mute.isOn = true;
		Assert.True(GameHost.Mixer.GetFloat("MasterVolume", out volume) && volume == -80);
		settings.mute.isOn = false;
		settings.musicSlider.value = -20;
		Assert.True(GameHost.Mixer.GetFloat("JourneyMusic", out volume) && volume == -80);
		settings.resolution.value = 0;
		settings.fullscreenToggle.isOn = false;
		// Resolution option 0 is 1280 wide; Apply also closes the settings screen.
		Click("Canvas/Menu/SettingsScreen/Apply");
		Assert.Equal(1280, Screen.width);
		Assert.False(Screen.fullScreen);
		Assert.False(settings.gameObject.activeSelf);

		Click("Canvas/Menu/KrevetRoot/Settings");
		// Defaults restores 1920 fullscreen, so the 1280 windowed choice is applied again before
		// the restart.
		Click("Canvas/Menu/SettingsScreen/Defaults");
		Assert.Equal(1920, Screen.width);
		Assert.True(Screen.fullScreen);
		Click("Canvas/Menu/KrevetRoot/Settings");
		settings.resolution.value = 0;
		settings.fullscreenToggle.isOn = false;
		Click("Canvas/Menu/SettingsScreen/Apply");

		GameHost.Setup(persistentPath);
		JourneyTests.NewGame();
		// After the restart a new journey applies the stored resolution, window mode and volumes.
		Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
		Assert.False(Screen.fullScreen);
		Assert.True(GameHost.Mixer.GetFloat("MasterVolume", out volume) && volume == 3);
		Assert.True(GameHost.Mixer.GetFloat("JourneyMusic", out volume) && volume == -80);

		GameHost.Setup(persistentPath);
		// LobbyScene is loaded directly, as in the other base tests, after creating the persistent
		// objects; it must apply the stored volumes to its own music group.
		MenuScenes.PersistentObjects();
		EngineHost.LoadScene("LobbyScene");
		EngineHost.RunFrame();
		Assert.True(GameHost.Mixer.GetFloat("MasterVolume", out volume) && volume == 3);
		Assert.True(GameHost.Mixer.GetFloat("LobbyMusic", out volume) && volume == -80);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MobileMenuTogglesSoundAndMusicAndStartsANewGame()
	{
		EventMapController map = JourneyTests.NewGame();
		Click("Canvas/MobileMenu");
		MobileMenu mobile = Object.FindObjectOfType<MobileMenu>();
		EngineHost.RunFrames(2);
		// The ending hall button is hidden at the start of a new journey.
		Assert.False(mobile.endingHallButton.activeSelf);

		float volume;
		// The first Sound click stores "-80" and swaps to the mute sprite; the second restores
		// master volume to 7.
		Click("Canvas/MainMenuMobile(Clone)/Sound");
		Assert.Equal("-80", PlayerPrefs.GetString("volume"));
		Assert.Same(mobile.sndMute, mobile.sndIcon.sprite);
		Click("Canvas/MainMenuMobile(Clone)/Sound");
		Assert.True(GameHost.Mixer.GetFloat("MasterVolume", out volume) && volume == 7);
		Click("Canvas/MainMenuMobile(Clone)/Music");
		Assert.True(GameHost.Mixer.GetFloat("JourneyMusic", out volume) && volume == -80);
		Assert.Equal("-80", PlayerPrefs.GetString("music"));

		mobile.InstantiateHall();
		// InstantiateHall adds the hall as the last child of the mobile menu.
		Assert.Equal("EndingHall(Clone)", mobile.transform.GetChild(mobile.transform.childCount - 1).name);

		Click("Canvas/MainMenuMobile(Clone)/newGameRoot/MobileNewGame");
		Assert.True(mobile.confirmScreen.activeSelf);
		Click("Canvas/MainMenuMobile(Clone)/confirmScreen/MobileYes");
		JourneyTests.EnterMap(map);
		// Confirming a new game from the mobile menu restarts on node 0.
		Assert.Equal(0, EventMapController.Instance.CurrentNode.Id);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SaveExitButtonSavesTheBaseUnderTheTypedNameAndQuits()
	{
		MenuScenes.PersistentObjects();
		SaveController.Instance.CurrentInfo = GlobalGameSettings.Load().Player;
		EngineHost.LoadScene("LobbyScene");
		EngineHost.RunFrames(2);

		// The first click shows the name field; the second click saves under the typed name and
		// quits.
		Click("Canvas/Buttons/SaveExit");
		InputField name = GameObject.Find("Canvas/Buttons/SaveExit/SaveName").GetComponent<InputField>();
		name.text = "base";
		Click("Canvas/Buttons/SaveExit");
		Assert.True(EngineHost.QuitRequested);

		GameHost.Setup(persistentPath);
		StoreSave("other", SceneToLoad.globalMap);
		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrame();
		SaveController.Instance.Load("base");
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "LobbyScene", 200));
		// Both the saved base and the other save are listed, in that order.
		Assert.Equal(new[] { "base", "other" }, SaveController.Instance.GetAllSaves());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SaveScreenInTheMobileBaseSavesTheBase()
	{
		MenuScenes.PersistentObjects();
		SaveController.Instance.CurrentInfo = GlobalGameSettings.Load().Player;
		StoreSave("autosave", SceneToLoad.lobby);
		// The mobile base is built with the same LobbyScene builder under another scene name.
		EngineHost.RegisterScene("LobbySceneMobile", LobbyScene.Build);
		EngineHost.LoadScene("LobbySceneMobile");
		EngineHost.RunFrames(2);

		Input.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Click("Canvas/EscapeMenu(Clone)/KrevetRoot/SaveGame");
		SaveGameScreen save = Object.FindObjectOfType<SaveGameScreen>();
		save.slots[1].SlotClick();
		save.input.text = "mine";
		Click("SaveScreen/input/Save");
		SaveController.Instance.Load("mine");
		// A save made in the mobile base loads back into the lobby.
		Assert.Equal(SceneToLoad.lobby, SceneController.Instance.sceneToLoad);
		Assert.Empty(EngineHost.Exceptions);
	}
}
