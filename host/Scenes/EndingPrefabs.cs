using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The endings' prefabs: the ending hall (EndingHall with its Ending entries, their tooltip and the
/// details window), which the ending-hall scene and the pause and mobile menus instantiate; and what
/// the ending dialogs instantiate on the map (DialogNodeInstantiate): an ending's screen, the final
/// cutscene, a chapter's title card and the review window; and the base that BaseSpawner lands.
/// </summary>
public static class EndingPrefabs
{
	/// <summary>The endings' resources (endings.sql), in the hall's order.</summary>
	public static readonly int[] Endings = { 801, 802, 803 };
	/// <summary>An ending's screen is EndingScreen + its resource.</summary>
	public const string EndingScreen = "endingprefabs/ending", EndCutscene = "endingprefabs/endcutscene",
		ChapterTitle = "journeyprefabs/chaptertitle", ReviewWindow = "journeyprefabs/reviewwindow",
		Base = "mapnodesprefab/baseprefab/BasePrefabJourney";
	public const float OpenTime = 1f;

	/// <summary>Registers the map's prefabs and returns the ending hall.</summary>
	public static GameObject Build()
	{
		foreach (int id in Endings)
			EngineHost.RegisterPrefab(EndingScreen + id, Prefab("EndingScreen" + id, go => Screen(go, id)));
		EngineHost.RegisterPrefab(EndCutscene, Prefab("EndCutscene", Cutscene));
		EngineHost.RegisterPrefab(ChapterTitle, Prefab("ChapterTitle", go =>
		{
			go.AddComponent<CanvasGroup>().alpha = 0f;
			ChapterNaming title = go.AddComponent<ChapterNaming>();
			title.fadeTime = 1f;
			title.xzistTime = 2f;
			Text(go.transform, "Title", "chapter_new_line");
		}));
		EngineHost.RegisterPrefab(ReviewWindow, Prefab("ReviewWindow", go =>
		{
			SteamReviewWindow window = go.AddComponent<SteamReviewWindow>();
			Text(go.transform, "Text", "review_text");
			global::Build.Button("ReviewLater", go.transform, window.OnLaterClick);
			global::Build.Button("Review", go.transform, window.OnReviewClock);
			global::Build.Button("Buy", go.transform, window.OnBuyClick);
			global::Build.Button("NotBuy", go.transform, window.OnNotBuyClick);
		}));
		EngineHost.RegisterPrefab(Base, Prefab("BasePrefabJourney", go => global::Build.Add<Image>("Base", go.transform)));

		GameObject tooltip = Prefab("EndingTooltip", go =>
		{
			go.AddComponent<EndingTooltip>();
			global::Build.Text("Text", go.transform);
		});
		var open = new RuntimeAnimatorController { name = "EndingOpen" }.Define("startTrigger", OpenTime, "OpenEnding");
		return Prefab("EndingHall", go => Hall(go, tooltip, open));
	}

	static GameObject Prefab(string name, Action<GameObject> build)
	{
		return EngineHost.BuildPrefab(name, go =>
		{
			go.AddComponent<RectTransform>();
			build(go);
		});
	}

	static Text Text(Transform parent, string name, string key)
	{
		Text text = global::Build.Text(name, parent, key);
		text.gameObject.AddComponent<TextLocale>().textKey = key;
		return text;
	}

	/// <summary>
	/// The hall: the ending entries, the click sound and the tooltip holder that they find by name, the
	/// details window with its paging, the close button (hidden by EHallSpawner) and the holder for the
	/// spawner's buttons.
	/// </summary>
	static void Hall(GameObject go, GameObject tooltip, RuntimeAnimatorController open)
	{
		EndingHall hall = go.AddComponent<EndingHall>();
		global::Build.Add<AudioSource>("ClickSource", go.transform);
		global::Build.UI("tooltipHolder", go.transform);
		Image glow = global::Build.Add<Image>("Glow", go.transform);
		DynamicGlow pulse = glow.gameObject.AddComponent<DynamicGlow>();
		pulse.minAlpha = 0.2f;
		pulse.maxAlpha = 0.8f;
		pulse.speed = 1f;
		Transform list = global::Build.UI("Endings", go.transform).transform;
		foreach (int id in Endings)
			hall.endingList.Add(Entry(list, id, tooltip, open));
		hall.destroyButton = global::Build.Button("CloseHall", go.transform, go.AddComponent<DestroyOnClick>().DestroyObject).gameObject;
		hall.buttonHolder = global::Build.UI("ButtonHolder", go.transform).transform;

		hall.rootWindow = global::Build.UI("EndingWindow", go.transform);
		Transform window = hall.rootWindow.transform;
		hall.name = global::Build.Text("Name", window);
		hall.keys = global::Build.Text("Keys", window);
		hall.summ = global::Build.Text("Summary", window);
		hall.img = global::Build.Add<Image>("Picture", window);
		global::Build.Button("NextEnding", window, hall.ShowNextEnding).gameObject.AddComponent<ButtonDelay>();
		global::Build.Button("PrevEnding", window, hall.ShowPrevEnding).gameObject.AddComponent<ButtonDelay>();
		global::Build.Button("CloseEnding", window, hall.CloseEndingWindow);
		hall.rootWindow.SetActive(false);
	}

	/// <summary>An ending: locked behind its blocker (whose first child is the hover mark) until opened;
	/// its open animation ends by opening it.</summary>
	static Ending Entry(Transform list, int id, GameObject tooltip, RuntimeAnimatorController open)
	{
		Button button = global::Build.Button("Ending" + id, list, null);
		Ending ending = button.gameObject.AddComponent<Ending>();
		button.onClick.AddListener(ending.OnEndingClick);
		global::Build.Hover(button.gameObject, ending.ShowTooltip, ending.HideTooltip);
		button.interactable = false;
		ending.endingResourceID = id;
		ending.endingName = "ending_" + id;
		ending.summaryText = "ending_" + id + "_summary";
		ending.keyChoiseText = "ending_" + id + "_keys";
		ending.closedTooltip = "ending_" + id + "_hint";
		ending.endingImage = global::Build.Add<Image>("Picture", button.transform);
		ending.endingImage.sprite = new Sprite { name = "Endings/" + id };
		ending.openAnimation = button.gameObject.AddComponent<Animator>();
		ending.openAnimation.runtimeAnimatorController = open;
		ending.openAnimation.enabled = false;
		ending.blockerImage = global::Build.Add<Image>("Blocker", button.transform).gameObject;
		global::Build.UI("Hover", ending.blockerImage.transform).SetActive(false);
		ending.tooltipPrefab = tooltip;
		return ending;
	}

	/// <summary>
	/// An ending's screen: it fades in, flashes, scatters its particles, plays its sound a second later
	/// and then shows its glowing continue button.
	/// </summary>
	static void Screen(GameObject go, int id)
	{
		go.AddComponent<CanvasGroup>().alpha = 0f;
		EndingScreen screen = go.AddComponent<EndingScreen>();
		screen.endingResourceID = id;
		Text(go.transform, "Title", "ending_" + id);
		GameObject flash = global::Build.UI("Flash", go.transform);
		flash.AddComponent<Light>();
		flash.AddComponent<lightScript>();
		ParticleSystem particles = global::Build.Add<ParticleSystem>("Particles", go.transform);
		particles.duration = 2f;
		particles.startLifetime = 1f;
		particles.gameObject.AddComponent<ParticleDestroyer>();

		Button next = global::Build.Button("EndingContinue", go.transform, screen.OnContinueClick);
		AnimatedImageLight light = global::Build.Add<AnimatedImageLight>("Glow", next.transform);
		light.imgToAnimate = global::Build.Add<Image>("Light", light.transform);
		next.gameObject.SetActive(false);
		go.AddComponent<AudioSource>().clip = new AudioClip { name = "ending_sting" };
		PlaySoundDelay sound = go.AddComponent<PlaySoundDelay>();
		sound.delay = 1f;
		sound.toEnable = next.gameObject;
	}

	/// <summary>
	/// The final cutscene: the black fade over the map, the animation (with its blinking eyes and a
	/// long flash), the text, the credits and the button that shows the credits and then leads on.
	/// </summary>
	static void Cutscene(GameObject go)
	{
		EndCutscene cutscene = go.AddComponent<EndCutscene>();
		cutscene.blackFade = global::Build.Add<SpriteRenderer>("BlackFade", go.transform);
		cutscene.blackFade.color = new Color(0, 0, 0, 0);
		cutscene.animationParent = global::Build.UI("Animation", go.transform);
		cutscene.eyes1 = global::Build.UI("Eyes1", cutscene.animationParent.transform);
		cutscene.eyes2 = global::Build.UI("Eyes2", cutscene.animationParent.transform);
		GameObject flash = global::Build.UI("Flash", cutscene.animationParent.transform);
		flash.AddComponent<Light>();
		flash.AddComponent<lightScriptLong>();
		cutscene.animationParent.SetActive(false);
		cutscene.textGroup = global::Build.Add<CanvasGroup>("Text", go.transform);
		cutscene.textGroup.alpha = 0f;
		Text(cutscene.textGroup.transform, "Line", "ending_final_text");
		cutscene.creditsObject = Text(go.transform, "Credits", "credits").gameObject;
		cutscene.creditsObject.SetActive(false);
		Button button = global::Build.Button("CutsceneButton", go.transform, null);
		button.GetComponentInChildren<Text>().gameObject.AddComponent<TextLocale>().textKey = "credits_button";
		cutscene.button = button.gameObject;
		cutscene.button.SetActive(false);
		cutscene.fadeTimer = 2f;
		cutscene.textDelay = 1f;
		cutscene.buttonDelay = 3f;
	}
}
