using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialog HUD of the GlobalMap scene: DialogController and HudDialogController with what a
/// stop's dialog needs to start (the typed character line, the dialog window with the printer and
/// the answer panel), the case and trophy windows, and the battle HUD (BattleHud). The map starts a
/// stop's dialog through DialogController.Instance.SetDialog. Parts that later dialog nodes need
/// (fork, minigame, reward pool) are added here, one function each.
/// </summary>
public static class DialogHud
{
	public static GameObject AnswerPrefab;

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
		hud.battleController = BattleHud.Build(hud, canvas, traveller);
		return hud;
	}

	/// <summary>The interface groups of the dialog and battle HUD, in the map's list.</summary>
	public static void Join(EventMapController map, HudDialogController hud)
	{
		JourneyHud.Group(map, hud.DialogRoot.transform.parent.gameObject, InterfaceType.dialog);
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
			}
			answer.approveButton = global::Build.Button("Approve", go.transform, answer.OnClick).gameObject;
			answer.approveButton.SetActive(false);
			global::Build.Fill(answer);
		});
	}
}
