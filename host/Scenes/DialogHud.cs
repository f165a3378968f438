using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialog HUD of the GlobalMap scene: DialogController and HudDialogController with what a
/// stop's dialog needs to start (the typed character line, the dialog window with the printer and
/// the answer panel), the case and trophy windows, and the battle HUD (BattleHud). The map starts a
/// stop's dialog through DialogController.Instance.SetDialog. The fork, the minigame and the reward
/// pool of random cases are parts here too, one function each.
/// </summary>
public static class DialogHud
{
	public static GameObject AnswerPrefab;
	public static GameObject ForkChoicePrefab;
	public static GameObject MinigameStepPrefab;
	public static GameObject RewardPoolPrefab;
	public static GameObject ResourceTooltipPrefab;

	/// <summary>The hidden resource whose count picks the reward pool's set: insight, held from the start.</summary>
	public const int PoolResource = 174;

	/// <summary>Built before the map's controller, so that its scripts start first.</summary>
	public static HudDialogController Build(Transform canvas, RectTransform traveller)
	{
		DialogController dialogs = global::Build.Add<DialogController>("DialogController", canvas);
		HudDialogController hud = global::Build.Add<HudDialogController>("DialogHud", canvas);
		dialogs.DialogHud = hud;
		CharacterLine(hud);
		Window(hud);
		Case(hud);
		Trophy(hud);
		Fork(hud);
		Minigame(hud);
		hud.battleController = BattleHud.Build(hud, canvas, traveller);
		return hud;
	}

	/// <summary>The interface groups of the dialog and battle HUD, in the map's list.</summary>
	public static void Join(EventMapController map, HudDialogController hud)
	{
		JourneyHud.Group(map, hud.DialogRoot.transform.parent.gameObject, InterfaceType.dialog);
		hud.minigame.uiSound = map.uiSounds;
		// The minigame shows the tooltip of a side's item (resources only in the shipped steps).
		if (map.tooltipController.resTooltipReference == null)
			map.tooltipController.resTooltipReference = ResourceTooltipPrefab;
		BattleHud.Join(map, hud.battleController);
	}

	/// <summary>The character's line that a dialog types first, and the image shown after it.</summary>
	static void CharacterLine(HudDialogController hud)
	{
		hud.CharReplicaRoot = global::Build.UI("CharReplica", hud.transform).transform;
		hud.CharReplicaRoot.localScale = Vector3.zero;
		hud.CharReplicaLabel = global::Build.Text("CharReplicaLabel", hud.CharReplicaRoot);
		hud.skipCharReplicaButton = global::Build.Button("SkipCharReplica", hud.CharReplicaRoot, null);
		hud.skipCharReplicaButton.gameObject.SetActive(false);
		hud.CharDialogImage = global::Build.Button("DialogImage", hud.transform, null).GetComponent<Image>();
		hud.CharDialogImageGlow = global::Build.Add<SpriteRenderer>("Glow", hud.CharDialogImage.transform);
		hud.CharDialogImage.gameObject.SetActive(false);
	}

	/// <summary>The dialog window: name, replica typed by the printer, avatars, skip and next buttons, answers.</summary>
	static void Window(HudDialogController hud)
	{
		GameObject group = global::Build.UI("DialogGroup", hud.transform);
		group.AddComponent<CanvasGroup>();
		hud.DialogRoot = global::Build.UI("DialogRoot", group.transform);
		Transform root = hud.DialogRoot.transform;
		hud.dialogNAme = global::Build.Text("DialogName", root);
		hud.upperImage = global::Build.Add<Image>("UpperImage", root);
		hud.playerAvatar = global::Build.Add<Image>("PlayerAvatar", root);
		hud.enemyAvatar = global::Build.Add<Image>("EnemyAvatar", root);
		hud.ReplicaLabel = global::Build.Text("Replica", root);
		hud.skipButton = global::Build.Button("SkipReplica", root, hud.SkipReplica);
		hud.nextReplicaButton = global::Build.Button("NextReplica", root, null);
		hud.nextReplicaButton.gameObject.SetActive(false);

		RetroPrinterScript printer = global::Build.Add<RetroPrinterScript>("Printer", group.transform);
		printer.ObjectToUpdate = hud.ReplicaLabel.gameObject;
		printer.TextComponentType = "Text";
		printer.runOnStart = false;
		printer.LetterInterval = 0.02f;
		printer.EndLineWait = 0.1f;
		hud.retroTyper = printer;

		AnswerPanel answers = global::Build.Add<AnswerPanel>("AnswerPanel", root);
		answers.DialogAnswerRoot = global::Build.UI("Answers", answers.transform).transform;
		answers.DialogAnswerRef = AnswerPrefab;
		hud.answerPanel = answers;
		hud.DialogRoot.SetActive(false);
	}

	/// <summary>The case window: the items on the spot, each a cell that goes to the bag when clicked.</summary>
	static void Case(HudDialogController hud)
	{
		hud.CaseRoot = global::Build.UI("CaseRoot", hud.transform);
		hud.CaseItemRoot = global::Build.UI("CaseItems", hud.CaseRoot.transform).transform;
		hud.ItemRef = JourneyHud.ItemPrefab;
		hud.randomRewardPool = RewardPoolPrefab;
		global::Build.Button("TakeAll", hud.CaseRoot.transform, hud.GetAllFromCase);
		global::Build.Button("CloseCase", hud.CaseRoot.transform, hud.OnCloseCaseButton);
		hud.CaseRoot.SetActive(false);
	}

	static void Trophy(HudDialogController hud)
	{
		hud.trophyRoot = global::Build.UI("TrophyRoot", hud.transform);
		hud.trophyImage = global::Build.Add<Image>("TrophyImage", hud.trophyRoot.transform);
		hud.trophyName = global::Build.Text("TrophyName", hud.trophyRoot.transform);
		hud.trophyDescription = global::Build.Text("TrophyDescription", hud.trophyRoot.transform);
		global::Build.Button("TakeTrophy", hud.trophyRoot.transform, hud.TakeButtonClick);
		hud.trophyRoot.SetActive(false);
	}

	/// <summary>The fork: a choice element a way, each a button that goes to its node.</summary>
	static void Fork(HudDialogController hud)
	{
		hud.forkRoot = global::Build.UI("ForkRoot", hud.transform);
		hud.fork = global::Build.Add<Fork>("Fork", hud.forkRoot.transform);
		hud.fork.holder = global::Build.UI("Choices", hud.fork.transform).transform;
		hud.fork.forkElementPrefab = ForkChoicePrefab;
		hud.forkRoot.SetActive(false);
	}

	/// <summary>
	/// The minigame: a step's two sides, each a button that shows its approve button (which makes the
	/// choice) or, when the side is too dear, the not-enough button; the results row; the win and loss
	/// windows and the surrender button.
	/// </summary>
	static void Minigame(HudDialogController hud)
	{
		hud.minigameRoot = global::Build.UI("MinigameRoot", hud.transform);
		MinigameController game = global::Build.Add<MinigameController>("Minigame", hud.minigameRoot.transform);
		hud.minigame = game;
		game.mainText = global::Build.Text("MainText", game.transform);
		game.stepText = global::Build.Text("StepText", game.transform);
		game.triesCounterLabel = global::Build.Text("Tries", game.transform);
		game.stepsResultHolder = global::Build.UI("Results", game.transform).transform;
		game.grayscaler = new Material { name = "Grayscale" };
		game.stepResultReference = MinigameStepPrefab;
		game.advicePrefab = JourneyHud.AdvicePrefab;
		foreach (bool left in new[] { true, false })
		{
			string side = left ? "Left" : "Right";
			Button button = global::Build.Button(side, game.transform, () => game.ShowApproveButton(left));
			global::Build.Hover(button.gameObject, () => game.ShowTooltip(left), game.HideTooltip);
			GameObject approve = global::Build.Button("Approve" + side, button.transform, () => game.ChoiseMade(left)).gameObject;
			GameObject notEnough = global::Build.Button(side + "NotEnough", button.transform, () => game.ShowNotEnoughAdvice(left)).gameObject;
			Image icon = global::Build.Add<Image>(side + "Icon", button.transform);
			GameObject counter = global::Build.UI(side + "Counter", button.transform);
			Text count = global::Build.Text("Count", counter.transform);
			approve.SetActive(false);
			if (left) { game.leftButton = button; game.approveLeft = approve; game.leftNotEnoughButt = notEnough; game.leftIcon = icon; game.leftCounter = counter; game.leftCount = count; }
			else { game.rightButton = button; game.approveRight = approve; game.rightNotEnoughButt = notEnough; game.rightIcon = icon; game.rightCounter = counter; game.rightCount = count; }
		}
		game.winWindow = global::Build.UI("Win", game.transform);
		global::Build.Button("WinContinue", game.winWindow.transform, game.WinButtonClick);
		game.lossWindow = global::Build.UI("Loss", game.transform);
		game.lossText = global::Build.Text("LossText", game.lossWindow.transform);
		global::Build.Button("LossContinue", game.lossWindow.transform, game.LossButtonClick);
		global::Build.Button("Surrender", game.transform, game.SurrenderClick);
		game.winWindow.SetActive(false);
		game.lossWindow.SetActive(false);
		hud.minigameRoot.SetActive(false);
	}

	public static void Prefabs()
	{
		AnswerPrefab = EngineHost.BuildPrefab("DialogAnswer", go =>
		{
			go.AddComponent<RectTransform>();
			go.AddComponent<LayoutElement>();
			go.AddComponent<Image>();
			DialogAnswer answer = go.AddComponent<DialogAnswer>();
			answer.button = go.AddComponent<Button>();
			answer.button.onClick.AddListener(answer.ShowApproveButton);
			answer.symbolsInLine = 60;
			answer.oneLineHeight = 80;
			answer.twoLineHeight = 120;
			answer.inactiveTextColor = new Color(0.5f, 0.5f, 0.5f);
			answer.activatedTextColor = Color.white;
			answer.imgObjects = new Image[3];
			for (int i = 0; i < 3; i++)
			{
				answer.imgObjects[i] = global::Build.Add<Image>("Flag" + i, go.transform);
				answer.imgObjects[i].gameObject.SetActive(false);
				Flag(answer, i);
			}
			answer.approveButton = global::Build.Button("Approve", go.transform, answer.OnClick).gameObject;
			answer.approveButton.SetActive(false);
			var flags = (AnswerFlags[])System.Enum.GetValues(typeof(AnswerFlags));
			answer.flagImages = new FlagImage[flags.Length];
			for (int i = 0; i < flags.Length; i++)
				answer.flagImages[i] = new FlagImage { flag = flags[i], sprite = new Sprite { name = "Flags/" + flags[i] } };
			global::Build.Fill(answer);
			answer.flagTooltip.gameObject.SetActive(false);
		});
		ForkChoicePrefab = EngineHost.BuildPrefab("ForkChoice", go =>
		{
			go.AddComponent<RectTransform>();
			go.AddComponent<Image>();
			ForkChoiseElement choice = go.AddComponent<ForkChoiseElement>();
			go.AddComponent<Button>().onClick.AddListener(choice.OnClick);
			global::Build.Fill(choice);
		});
		MinigameStepPrefab = EngineHost.BuildPrefab("MinigameStep", go =>
		{
			go.AddComponent<RectTransform>();
			MinigameElement step = global::Build.Fill(go.AddComponent<MinigameElement>());
			step.right.SetActive(false);
			step.wrong.SetActive(false);
		});
		ResourceTooltipPrefab = EngineHost.BuildPrefab("ResourceTooltip", go =>
		{
			go.AddComponent<RectTransform>();
			ResourceTooltip tooltip = global::Build.Fill(go.AddComponent<ResourceTooltip>());
			tooltip.usedIn.SetActive(false);
			tooltip.inStock.gameObject.SetActive(false);
		});
		// A random case's draw: with no insight, some of the common resources; with some, also the
		// medkit, and the key once a save (unique).
		RewardPoolPrefab = EngineHost.BuildPrefab("RewardPool", go =>
		{
			RewardPool pool = go.AddComponent<RewardPool>();
			pool.hiddenItemID = PoolResource;
			pool.rewardSetList.Add(new RewardSet { fromItemCount = 0, toItemCount = 0, rewardList = {
				Reward(global::Item.ItemType.Resource, 10, 1, 2), Reward(global::Item.ItemType.Resource, 11, 1, 3),
				Reward(global::Item.ItemType.Resource, 12, 1, 1) } });
			pool.rewardSetList.Add(new RewardSet { fromItemCount = 1, toItemCount = 99, rewardList = {
				Reward(global::Item.ItemType.Equipment, 40, 1, 1), Reward(global::Item.ItemType.Resource, 12, 1, 2),
				Reward(global::Item.ItemType.Resource, 13, 1, 1, true) } });
		});
	}

	/// <summary>A flag image of an answer: the pointer over it shows the flag's tooltip.</summary>
	static void Flag(DialogAnswer answer, int index)
	{
		global::Build.Hover(answer.imgObjects[index].gameObject, () => answer.OnEnterFlag(index), () => answer.OnExitFlag(index));
	}

	static RandomReward Reward(global::Item.ItemType type, int id, int min, int max, bool unique = false)
	{
		return new RandomReward { type = type, rewardID = id, minCount = min, maxCount = max, unique = unique };
	}
}
