using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The LobbyScene: the home base. A root "Clock" that drives the modules, the Canvas (which holds the
/// tooltip controller that every element finds among its parents) with the lobby's buttons, the module
/// panels, the journey gate and the Blurrer that opens and closes them, and the camera with its colour
/// correction. The rules a scene sets are the constants below; the module panels are in LobbyModules.
/// </summary>
public static class LobbyScene
{
	// The generator: a level lasts DecreaseTimer ticks; a level costs StartPrice batteries, PriceIncDelta
	// more every PriceIncStep levels, up to MaxChargeLevel (a multiple of the step).
	public const int DecreaseTimer = 60, MaxChargeLevel = 9, StartPrice = 1, PriceIncStep = 3, PriceIncDelta = 1;
	public const int BatteryId = 10;
	// The scrap pile, the droid bay and the knowledge.
	public const int StartScrap = 20, MaxScrap = 100;
	public const int StartWorkers = 1, MaxWorkers = 3, DroidGainTime = 10;
	public static readonly int[,] WorkerCost = { { 11, 2 }, { 12, 1 } };
	public const int KnowledgeRegenTime = 5, StartKnowledge = 5, StartKnowledgeMax = 20;
	public const int MaxBagItems = 6;
	public const float SliderDistance = 400f;

	public static void Build()
	{
		LobbyPrefabs.Make();
		GameObject canvasObject = global::Build.Canvas();
		Transform canvas = canvasObject.transform;
		tooltipcontroller tooltips = canvasObject.AddComponent<tooltipcontroller>();
		Tooltips(tooltips);
		Clock clock = new GameObject("Clock").AddComponent<Clock>();
		clock.tooltipController = tooltips;

		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<ColorCorrectionCurves>();
		LobbyColorCorrection correction = camera.AddComponent<LobbyColorCorrection>();
		correction.transitionTime = 1f;
		correction.disabledState.saturation = 0f;
		DayCycle();

		CanvasGroup buttons = global::Build.Add<CanvasGroup>("Buttons", canvas);
		Image background = global::Build.Add<Image>("Background", canvas);
		background.color = new Color(0, 0, 0, 0);
		Image blurred = global::Build.Add<Image>("BlurredBack", canvas);
		blurred.material = new Material { name = "Blur" };
		StatusLine status = global::Build.Fill(global::Build.Add<StatusLine>("StatusLine", canvas));

		Blurrer blurrer = global::Build.Add<Blurrer>("Blurrer", canvas);
		LobbyTutorial tutorial = Tutorial(canvas);
		var modules = new LobbyModules(clock, canvas, buttons.transform, status, blurrer, tutorial);
		modules.Correction = correction;
		modules.Make();

		blurrer.mainClock = clock;
		blurrer.buttonGroup = buttons;
		blurrer.background = background;
		blurrer.blurrredBack = blurred;
		blurrer.journeyGate = modules.Gate;
		blurrer.tooltipController = tooltips;
		blurrer.animator = Character(canvas);
		blurrer.closeButton = global::Build.Button("CloseButton", canvas, blurrer.OnClose).gameObject;
		blurrer.closeButtonCross = global::Build.Button("CloseCross", canvas, blurrer.OnClose).gameObject;
		blurrer.blurTime = 0.5f;
		blurrer.maxBlurValue = 3f;
		blurrer.fadeTime = 0.3f;
		blurrer.maxAlpha = 0.6f;
		global::Build.Fill(blurrer);
		blurrer.closeButton.SetActive(false);
		blurrer.closeButtonCross.SetActive(false);

		clock.greeter = global::Build.Add<GreetinPanel>("GreetinPanel", canvas);
		clock.greeter.window = global::Build.UI("Window", clock.greeter.transform);
		global::Build.Button("CloseGreeting", clock.greeter.window.transform, clock.greeter.CloseGreetingWindow);
		clock.greeter.window.SetActive(false);
		clock.tutorial = tutorial;

		InventorySlider slider = global::Build.Fill(global::Build.Add<InventorySlider>("InventorySlider", canvas));
		slider.distance = SliderDistance;
		global::Build.Button("SliderButton", slider.transform, slider.InventoryClick);
		global::Build.Fill(new GameObject("LobbyAudio").AddComponent<LobbyAudio>());

		SaveExitButton saveExit = global::Build.Button("SaveExit", buttons.transform, null).gameObject.AddComponent<SaveExitButton>();
		saveExit.GetComponent<Button>().onClick.AddListener(saveExit.OnButtonPressed);
		saveExit.saveName = global::Build.Add<InputField>("SaveName", saveExit.transform).gameObject;
		global::Build.Button("Back", saveExit.saveName.transform, saveExit.OnBackPressed);
		saveExit.saveName.SetActive(false);
	}

	static void Tooltips(tooltipcontroller tooltips)
	{
		tooltips.equipTooltipReference = LobbyPrefabs.EquipTooltip;
		tooltips.resTooltipReference = LobbyPrefabs.ResourceTooltip;
		tooltips.caseTooltipReference = LobbyPrefabs.CaseTooltip;
		tooltips.requirementTooltipReference = LobbyPrefabs.RequirementTooltip;
		tooltips.gearTooltipReference = LobbyPrefabs.GearTooltip;
		tooltips.programTooltipReference = LobbyPrefabs.ProgramTooltip;
		tooltips.reciepeTooltipReference = LobbyPrefabs.ReciepeTooltip;
		tooltips.effectTooltipReference = LobbyPrefabs.EffectTooltip;
	}

	/// <summary>The background's day and night, blended by ColorCorrectionManager on its own effect.</summary>
	static void DayCycle()
	{
		GameObject back = new GameObject("DayCycle");
		back.AddComponent<ColorCorrectionCurves>();
		ColorCorrectionManager cycle = back.AddComponent<ColorCorrectionManager>();
		cycle.timeMultiplyer = 60f;
		cycle.particlesPrefabRoot = back.transform;
		cycle.states.Add(new ColorCorrectionState { StateName = "day", time = 360f });
		cycle.states.Add(new ColorCorrectionState { StateName = "night", time = 1200f, saturation = 0.5f });
	}

	static LobbyTutorial Tutorial(Transform canvas)
	{
		LobbyTutorial tutorial = global::Build.Add<LobbyTutorial>("LobbyTutorial", canvas);
		tutorial.droidbayPrefab = LobbyPrefabs.DroidTip;
		tutorial.scrapPilePrefab = LobbyPrefabs.PileTip;
		tutorial.chargerPrefab = LobbyPrefabs.ChargerTip;
		tutorial.workbenchPrefab = LobbyPrefabs.WorkbenchTip;
		tutorial.inventoryPrefab = LobbyPrefabs.InventoryTip;
		tutorial.capsulesPrefab = LobbyPrefabs.CapsulesTip;
		tutorial.generatorPrefab = LobbyPrefabs.GeneratorTip;
		tutorial.journeyPrefab = LobbyPrefabs.JourneyTip;
		return tutorial;
	}

	static LobbyCharAnimator Character(Transform canvas)
	{
		LobbyCharAnimator character = Spine<LobbyCharAnimator>("Character", canvas, "idle");
		character.gameObject.AddComponent<Animator>();
		character.aSource = character.gameObject.AddComponent<AudioSource>();
		return character;
	}

	/// <summary>An object with a Spine skeleton that starts the given animation, and its animator script.</summary>
	public static T Spine<T>(string name, Transform parent, string animation) where T : Component
	{
		GameObject go = global::Build.UI(name, parent);
		SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
		skeleton.AnimationName = animation;
		skeleton.loop = true;
		return go.AddComponent<T>();
	}

	/// <summary>A module panel: hidden (by its CanvasGroup) until the Blurrer opens it.</summary>
	public static T Panel<T>(string name, Transform parent) where T : Component
	{
		T panel = global::Build.Add<T>(name, parent);
		CanvasGroup group = panel.gameObject.AddComponent<CanvasGroup>();
		group.alpha = 0f;
		group.blocksRaycasts = false;
		return panel;
	}

	public static Button Button(string name, Transform parent, params UnityEngine.Events.UnityAction[] actions)
	{
		Button button = global::Build.Button(name, parent, null);
		foreach (var action in actions)
			button.onClick.AddListener(action);
		return button;
	}
}
