/*
 * Builds the menu scenes and menu prefabs in code by adding GameObjects and components and wiring
 * each button to its handler. Prefabs must run before MainMeny or Menu, because both read the
 * static SaveElementPrefab and EndingHallPrefab, which stay null until Prefabs sets them.
 * PersistentObjects puts the shared controllers in the first scene. LoadingScene relies on the
 * SceneController made there to know which scene to load next. Menu serves both the main menu
 * (pause false) and the EscapeMenu prefab (pause true), which adds the save screen and the
 * Continue button.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu, the loading screen, the pause menu prefab and the mobile menu prefab.
/// </summary>
public static class MenuScenes
{
	public const float LoadingTime = 2f;

	/// <summary>The objects a first scene holds that keep themselves across scene loads.</summary>
	public static void PersistentObjects()
	{
		// SaveController, IMG2Sprite, SceneController, StarStoryAnalytics and SteamManager all
		// live on objects created here. SteamManager and StarStoryAnalytics destroy a second copy
		// in Awake, so calling this again in a later scene does not duplicate them.
		GameObject save = new GameObject("SaveController");
		save.AddComponent<IMG2Sprite>();
		Build.Fill(save.AddComponent<SaveController>());
		new GameObject("SceneController").AddComponent<SceneController>();
		new GameObject("Analytics").AddComponent<StarStoryAnalytics>();
		new GameObject("SteamManager").AddComponent<SteamManager>();
	}

	public static void MainMeny()
	{
		// The main menu is the first scene, so the persistent objects must exist before any other
		// controller wakes.
		PersistentObjects();
		new GameObject("FirstRunController").AddComponent<FirstRunController>();
		GameObject canvas = Build.Canvas();
		// With pause false, the menu has no save screen and no Continue or SaveGame buttons.
		EscapeMenu menu = Menu(Build.UI("Menu", canvas.transform), false);

		MainMenyController saves = Build.Add<MainMenyController>("MainMenyController", canvas.transform);
		saves.SavesRoot = Build.UI("SavesRoot", canvas.transform).transform;
		// SaveElementPrefab is null here unless Prefabs has already run.
		saves.SaveElementRef = SaveElementPrefab;
		// This button is added after Menu has finished fitting its buttons with sounds, so it gets
		// no ButtonSound or hover handler.
		Build.Button("Saves", menu.KrevetRoot.transform, saves.Reset);
		Background(canvas.transform);
	}

	/// <summary>The menu's title (localized, floating), the database switch, and the background: a
	/// parallax whose demo script scrolls it by the arrow keys, with a drifting cloud.</summary>
	static void Background(Transform canvas)
	{
		Text title = Build.Text("Title", canvas);
		title.gameObject.AddComponent<UGUILocalizeM2H>().key = "menu_title";
		BasicMovement floating = title.gameObject.AddComponent<BasicMovement>();
		floating.amplitude = 10f;
		floating.speed = 2f;
		// SwitchDB's Switch receives the dropdown's new index each time the selection changes.
		SwitchDB db = Build.Add<Dropdown>("SwitchDB", canvas).gameObject.AddComponent<SwitchDB>();
		db.GetComponent<Dropdown>().onValueChanged.AddListener(db.Switch);
		GameObject back = Build.UI("Background", canvas);
		FreeParallax parallax = back.AddComponent<FreeParallax>();
		FreeParallaxDemo demo = back.AddComponent<FreeParallaxDemo>();
		demo.parallax = parallax;
		demo.cloud = Build.UI("Cloud", back.transform);
		demo.cloud.AddComponent<Rigidbody2D>();
		// FreeParallax moves each element by Speed times SpeedRatio per second, so the stars
		// scroll at half speed: with Speed 100 they move 50 units a second.
		parallax.Elements.Add(new FreeParallaxElement { GameObjects = { Build.UI("Stars", back.transform) }, SpeedRatio = 0.5f });
	}

	public static void LoadingScene()
	{
		GameObject canvas = Build.Canvas();
		// The progress bar, the loading text and the scene switch all get the same LoadingTime of
		// 2 seconds. The new scene therefore loads as the bar reaches its end.
		LoadingProgress progress = Build.Fill(Build.Add<LoadingProgress>("LoadingProgress", canvas.transform));
		progress.time = LoadingTime;
		// Both images start empty so the bar fills from zero over the loading time.
		progress.img.fillAmount = 0;
		progress.img2.fillAmount = 0;
		Build.Text("LoadingText", canvas.transform).gameObject.AddComponent<LoadingText>().time = LoadingTime;
		Build.Add<LoadingScene>("LoadingScene", canvas.transform).time = LoadingTime;
	}

	/// <summary>
	/// The menu panel that EscapeMenu drives: its buttons, the load, settings and confirm screens, and
	/// in the pause menu the save screen and the continue button.
	/// </summary>
	public static EscapeMenu Menu(GameObject root, bool pause)
	{
		EscapeMenu menu = root.AddComponent<EscapeMenu>();
		menu.endingHallPrefab = EndingHallPrefab;
		menu.KrevetRoot = Build.UI("KrevetRoot", menu.transform);
		Transform buttons = menu.KrevetRoot.transform;
		Build.Button("NewGame", buttons, menu.NewGameConfirm);
		Build.Button("Load", buttons, menu.OnLoadClicked);
		Build.Button("Settings", buttons, menu.OnSettingsClicked);
		Build.Button("Exit", buttons, menu.ExitConfirm);
		// The LoadLast and EndingHall buttons are stored on the menu so it can show or hide them
		// later.
		menu.loadLastButton = Build.Button("LoadLast", buttons, menu.OnLoadLast).gameObject;
		menu.endingHallButton = Build.Button("EndingHall", buttons, menu.OnEndingHallClick).gameObject;
		Build.Button("Steam", buttons, menu.OnSteamClick);
		Build.Button("Mail", buttons, menu.OnMailClick);
		Build.Button("Facebook", buttons, menu.OnFacebookClick);
		Build.Button("Twitter", buttons, menu.OnTwitterClick);
		Build.Button("SteamGroup", buttons, menu.OnSteamGroupClick);
		Build.Button("Site", buttons, menu.OnSiteClick);
		menu.aSource = menu.gameObject.AddComponent<AudioSource>();

		LoadGameScreen load = Build.Add<LoadGameScreen>("LoadScreen", menu.transform);
		// Six save slots, named Slot0 to Slot5.
		for (int i = 0; i < 6; i++)
			load.slots.Add(Slot(load.transform, i));
		load.loadButton = Build.Button("LoadSlot", load.transform, load.LoadSlot);
		load.eraseButton = Build.Button("EraseSlot", load.transform, load.DeleteSlot);
		// The load and erase buttons start disabled, so neither can be pressed before a slot has
		// been clicked.
		load.loadButton.interactable = false;
		load.eraseButton.interactable = false;
		menu.loadScreen = load.gameObject;

		GameSettings settings = Build.Add<GameSettings>("SettingsScreen", menu.transform);
		// krevetRoot is set before Build.Fill runs on the settings screen.
		settings.krevetRoot = menu.KrevetRoot;
		Build.Fill(settings);
		settings.resolution.options.Add(new Dropdown.OptionData("1280x720"));
		settings.resolution.options.Add(new Dropdown.OptionData("1920x1080 (16:9)"));
		settings.resolution.options.Add(new Dropdown.OptionData("2560x1440 (16:9)"));
		// The slider's new value is discarded; UpdateValue and UpdateValueMusic take no argument.
		settings.volSlider.onValueChanged.AddListener(v => settings.UpdateValue());
		settings.musicSlider.onValueChanged.AddListener(v => settings.UpdateValueMusic());
		Build.Button("Apply", settings.transform, settings.ApplyVideoSettings);
		Build.Button("Defaults", settings.transform, settings.RestoreDefaults);
		menu.settingsScreen = settings.gameObject;

		ConfirmScreen confirm = Build.Fill(Build.Add<ConfirmScreen>("Confirm", menu.transform));
		Build.Button("Yes", confirm.transform, confirm.OnYesClicked);
		Build.Button("No", confirm.transform, confirm.OnNoClicked);
		menu.confirm = confirm;

		if (pause)
		{
			SaveGameScreen save = Build.Add<SaveGameScreen>("SaveScreen", menu.transform);
			for (int i = 0; i < 6; i++)
				save.slots.Add(Slot(save.transform, i));
			// Fill runs before the next lines, which read save.input, save.rewriteRoot and
			// save.wrongText.
			Build.Fill(save);
			Build.Button("Save", save.input.transform, save.OnSavePressed);
			Build.Button("Rewrite", save.rewriteRoot.transform, save.OnRewriteClicked);
			Build.Button("DontRewrite", save.rewriteRoot.transform, save.OnDontRewriteClicked);
			save.wrongText.SetActive(false);
			menu.saveScreen = save.gameObject;
			// SaveGame and Continue are added before the sound loop below, so they get hover
			// sounds too.
			Build.Button("SaveGame", buttons, menu.OnSaveClicked);
			Build.Button("Continue", buttons, menu.OnContinue);
			save.gameObject.SetActive(false);
		}
		// Passing true makes this include inactive buttons. Only buttons under KrevetRoot are
		// fitted, so the buttons on the load, settings, confirm and save screens get no
		// ButtonSound.
		foreach (Button button in buttons.GetComponentsInChildren<Button>(true))
		{
			ButtonSound sound = Build.Fill(button.gameObject.AddComponent<AudioSource>().gameObject.AddComponent<ButtonSound>());
			Build.Hover(button.gameObject, sound.PlayButtonRoll, null);
		}
		// The screens are hidden only after all their wiring is done, so the menu opens showing
		// just its buttons.
		load.gameObject.SetActive(false);
		settings.gameObject.SetActive(false);
		confirm.gameObject.SetActive(false);
		return menu;
	}

	static SaveSlot Slot(Transform parent, int index)
	{
		SaveSlot slot = Build.Fill(Build.Add<SaveSlot>("Slot" + index, parent));
		slot.gameObject.AddComponent<Button>().onClick.AddListener(slot.SlotClick);
		// The outline stays hidden until the slot is selected.
		slot.outlineHolder.SetActive(false);
		return slot;
	}

	public static GameObject SaveElementPrefab;
	public static GameObject EndingHallPrefab;

	public static void Prefabs()
	{
		// This prefab is only kept in the static field, not registered. MainMeny passes it to
		// MainMenyController.
		SaveElementPrefab = EngineHost.BuildPrefab("SaveElement", go =>
		{
			go.AddComponent<RectTransform>();
			SaveElement element = Build.Fill(go.AddComponent<SaveElement>());
			go.AddComponent<Button>().onClick.AddListener(element.OnClick);
			Build.Button("Remove", go.transform, element.OnRemove);
		});
		// EndingHallPrefab is built before the two prefabs below, because both Menu and MobileMenu
		// read it while they are built.
		EndingHallPrefab = EndingPrefabs.Build();
		EngineHost.RegisterPrefab("EscapeMenu", EngineHost.BuildPrefab("EscapeMenu", go =>
		{
			go.AddComponent<RectTransform>();
			Menu(go, true);
		}));
		EngineHost.RegisterPrefab("MainMenuMobile", EngineHost.BuildPrefab("MainMenuMobile", go =>
		{
			go.AddComponent<RectTransform>();
			MobileMenu mobile = go.AddComponent<MobileMenu>();
			mobile.endingHallPrefab = EndingHallPrefab;
			// Fill runs before the buttons below, which are parented under newGameRoot,
			// confirmScreen and endingHallButton.
			Build.Fill(mobile);
			Build.Button("Sound", go.transform, mobile.MuteSound);
			Build.Button("Music", go.transform, mobile.MuteMusic);
			Build.Button("MobileNewGame", mobile.newGameRoot.transform, mobile.NewGameConfirm);
			Build.Button("MobileYes", mobile.confirmScreen.transform, mobile.OnNewGame);
			Build.Button("MobileEndingHall", mobile.endingHallButton.transform, mobile.InstantiateHall);
			mobile.confirmScreen.SetActive(false);
		}));
	}
}
