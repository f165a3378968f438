/*
 * Plays shipped dialogs through the GlobalMap scene by calling button onClick handlers directly
 * and polling EngineHost frames until the HUD reaches the state under test. Reach starts a new
 * game through JourneyTests, sets every map node's dialogID, runs an optional set-up, and travels
 * so the map starts the dialog. Start instead hands a dialog to the controller at once. Answers
 * and Line wait until the typed replica has finished before reading the HUD, and Choose selects an
 * answer and then approves it. The last tests build nodes in memory to check weighted random
 * draws, the reward pool, the printer's wrapping and Duplicate. The scene-driven tests end by
 * asserting that EngineHost.Exceptions is empty.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The dialogs of the stops, each job from a shipped dialog's start through the GlobalMap scene.</summary>
public class DialogTests : TestEngine
{
	/// <summary>
	/// Item ids used to give and count items. Count looks each one up together with its item type.
	/// </summary>
	const int Medkit = 40, Rifle = 41, Battery = 10, Metal = 11, Chip = 12, Key = 13, Goodwill = 175;

	/// <summary>
	/// Re-read on every access, so it always follows the current DialogController.Instance.
	/// </summary>
	static HudDialogController Hud { get { return DialogController.Instance.DialogHud; } }

	/// <summary>A new game whose next stop carries the dialog; the traveller goes there and the map starts it.</summary>
	static EventMapController Reach(int dialog, Action<EventMapController> before = null)
	{
		// The first stop is finished before the ids are overwritten, so the override applies to
		// the stop travelled to. The true argument also reaches inactive nodes. The before
		// callback runs after the override but before Travel, so its set-up, such as the extra
		// Battery, is in place when the dialog starts.
		EventMapController map = JourneyTests.NewGame();
		JourneyTests.EndStop();
		foreach (MapNode node in map.parallax.GetComponentsInChildren<MapNode>(true))
			node.dialogID = dialog;
		if (before != null)
			before(map);
		JourneyTests.Travel(map);
		return map;
	}

	/// <summary>Starts a dialog on the spot, as OnNodeActivate does.</summary>
	static void Start(int dialog)
	{
		// The as cast yields null when the element is not a Dialog.
		DialogController.Instance.SetDialog(DataBaseManager.GetElement(dialog, DataType.Dialog) as Dialog);
	}

	/// <summary>The replica typed to its end, with its answers shown.</summary>
	static DialogAnswer[] Answers()
	{
		AnswerPanel panel = Hud.answerPanel;
		// The hidden skip button marks the end of typing. All answers must also be present and
		// active, so the returned array reflects what the player sees. Assert.True fails the test
		// if RunUntil gives up.
		Assert.True(EngineHost.RunUntil(() => Hud.DialogRoot.activeSelf && !Hud.skipButton.gameObject.activeSelf
			&& panel.Answers.Count > 0 && panel.Answers.All(a => a.gameObject.activeSelf)));
		return panel.Answers.ToArray();
	}

	static void Choose(DialogAnswer answer)
	{
		// Clicking only selects the answer, and the approve button confirms it. A greyed answer
		// never shows its approve button.
		answer.button.onClick.Invoke();
		Click(answer.approveButton);
	}

	/// <summary>The replica typed to its end, with its next button.</summary>
	static string Line()
	{
		Assert.True(EngineHost.RunUntil(() => Hud.nextReplicaButton.gameObject.activeInHierarchy));
		return Hud.ReplicaLabel.text;
	}

	static void Click(GameObject go)
	{
		// Invoking onClick bypasses interactable and raycasts, so the tests check interactable on
		// their own.
		go.GetComponent<Button>().onClick.Invoke();
	}

	static void Click(Component c)
	{
		Click(c.gameObject);
	}

	static float Stat(EventMapController map, UnitParametrs stat)
	{
		return map.Player.Parametrs.GetParametr(stat);
	}

	static int Count(EventMapController map, int id, Item.ItemType type)
	{
		Item item = map.Player.Items.GetEquipment(id, type);
		// A missing item counts as 0.
		return item == null ? 0 : item.GetCount();
	}

	[Fact]
	public void ReplicaListsAnswersGreysThoseNotMetAndTheChosenOneRewardsAndGoesOn()
	{
		EventMapController map = Reach(60);
		HudDialogController hud = Hud;
		EngineHost.RunFrames(5);
		// In this overload the expected prefix comes first, so it asserts that the partly typed
		// label is a prefix of the full replica.
		Assert.StartsWith(hud.CharReplicaLabel.text, DialogText("d60_f2"));
		// The first skip finishes the typing. The second moves on and shows the character image,
		// and clicking that image leads to the answers.
		Click(hud.skipCharReplicaButton);
		Assert.Equal(DialogText("d60_f2"), hud.CharReplicaLabel.text);
		Click(hud.skipCharReplicaButton);
		Assert.Equal("stranger", hud.CharDialogImage.sprite.name);
		Click(hud.CharDialogImage);

		DialogAnswer[] answers = Answers();
		Assert.Equal(DialogText("d60_n1_f2"), hud.ReplicaLabel.text);
		Assert.Equal("stranger", hud.enemyAvatar.sprite.name);
		Assert.Equal(new[] { 2, 3, 4, 5 }.Select(n => DialogText("d60_n" + n + "_f1")), answers.Select(a => a.Label.text));
		// Of the four answers, only the fourth meets its requirements. The first is marked with
		// the key icon.
		Assert.Equal(new[] { false, false, false, true }, answers.Select(a => a.button.interactable));
		Assert.Equal("key", answers[0].requirementIcon.sprite.name);
		Assert.Equal(new[] { "Flags/Next", "Flags/Lore" }, answers[3].imgObjects.Where(i => i.gameObject.activeSelf).Select(i => i.sprite.name));
		// Hovering flag 1 fills the tooltip with the lore text.
		answers[3].OnEnterFlag(1);
		Assert.Equal("Find out more about the world", answers[3].flagTooltip.text);
		answers[0].button.onClick.Invoke();
		Assert.False(answers[0].approveButton.activeSelf);

		// The fourth answer is expected to pay one Goodwill and go to node 7's line. The answer
		// panel then hides.
		Choose(answers[3]);
		Assert.Equal(1, Count(map, Goodwill, Item.ItemType.Resource));
		Assert.Equal(DialogText("d60_n7_f2"), Line());
		Assert.False(hud.answerPanel.gameObject.activeSelf);
		JourneyTests.EndStop();
		Assert.True(map.nextNodeButton.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NodesChangeItemsScrapHpInterfaceTravellerMovesAndScenery()
	{
		EventMapController map = Reach(61);

		// By the time Reach returns, dialog 61 is expected to have handed over to 62. The checks
		// show that its nodes already applied the items, scrap 25, hp 70, moves 10, the hidden and
		// saved-as-disabled inventory, the particle effect and the walking animation, without the
		// death blocker.
		Assert.Equal(62, DialogController.Instance.CurrentDialog.Id);
		Assert.Equal(1, Count(map, Rifle, Item.ItemType.Equipment));
		Assert.Equal(1, Count(map, Medkit, Item.ItemType.Equipment));
		Assert.Equal(25, Stat(map, UnitParametrs.ScramCurrent));
		Assert.Equal(70, Stat(map, UnitParametrs.HpCurrent));
		Assert.Equal(10, Stat(map, UnitParametrs.MovesCurrent));
		Assert.Equal(0, map.InventoryDisabler.alpha);
		Assert.False(SaveController.Instance.CurrentInfo.ifaceStates.Single(s => s.type == InterfaceType.inventory).enable);
		Assert.NotNull(map.prefabHolderPlayer.GetComponentInChildren<ParticleSystem>());
		Assert.True(map.journeyCharAnimator.walkingAnimation.gameObject.activeSelf);
		Assert.False(map.journeyDeath.blocker.activeSelf);

		// Gives the scenery swap time to replace the parallax before the final line is read.
		EngineHost.RunFrames(45);
		Assert.Equal("desertparallax(Clone)", map.parallax.name);
		Assert.Equal(DialogText("d62_n2_f2"), Line());
		JourneyTests.EndStop();
		Assert.True(map.nextNodeButton.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BranchesFollowItemCountScrapAndRandomDraw()
	{
		// The second stop carries dialog 63.
		UnityEngine.Random.InitState(1);
		EventMapController map = JourneyTests.NewGame();
		JourneyTests.EndStop();
		JourneyTests.Travel(map);
		Assert.Equal(63, DialogController.Instance.CurrentDialog.Id);
		Assert.Equal(DialogText("d63_n6_f2"), Line());
		JourneyTests.EndStop();

		map.Player.Parametrs.SetParametr(UnitParametrs.ScramCurrent, 50);
		Start(63);
		Assert.Equal(DialogText("d63_n4_f2"), Line());
		JourneyTests.EndStop();

		map.RemoveItem(new ItemData(Medkit, Item.ItemType.Equipment, 1));
		Start(63);
		Assert.Equal(DialogText("d63_n3_f2"), Line());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ForkShowsTheWaysAndTheClickedOneGoesOn()
	{
		EventMapController map = Reach(64);
		Assert.True(Hud.forkRoot.activeSelf);
		ForkChoiseElement[] ways = Hud.fork.holder.GetComponentsInChildren<ForkChoiseElement>();
		Assert.Equal(new[] { DialogText("d64_n1_f0"), DialogText("d64_n1_f1") }, ways.Select(w => w.choiseText.text));
		Assert.Equal("canyon", ways[0].choisePic.sprite.name);
		// Only the first way shows as opened, yet clicking the second still leaves the fork and
		// goes to node 3.
		Assert.Equal(new[] { true, false }, ways.Select(w => w.openedRoot.activeSelf));

		Click(ways[1]);
		Assert.False(Hud.forkRoot.activeSelf);
		Assert.Equal(DialogText("d64_n3_f2"), Line());
		JourneyTests.EndStop();
		Assert.True(map.nextNodeButton.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MinigamePaysTheChosenSideAWrongChoiceCostsATryAndTheEndWins()
	{
		// The set-up Battery pays the left side's cost of 1. Without it, as in the surrender test,
		// the left side is locked.
		EventMapController map = Reach(65, m => m.Player.Items.AddEquipment(new ItemData(Battery, Item.ItemType.Resource, 1)));
		MinigameController game = Hud.minigame;
		Assert.True(Hud.minigameRoot.activeSelf);
		Assert.Equal(DialogText("d65_n1_f1"), game.mainText.text);
		// Splitting on both separators puts the step texts at odd indexes. For example, "a^b|c^d"
		// gives a, b, c, d, so steps[1] is the first step and steps[3] the second.
		string[] steps = DialogText("d65_n1_f2").Split('^', '|');
		Assert.Equal(steps[1].TrimEnd(' '), game.stepText.text);
		Assert.Equal(Language.Get("minigame_tries") + " 1", game.triesCounterLabel.text);
		Assert.True(game.leftButton.interactable);
		Assert.Equal("1", game.leftCount.text);
		Assert.False(game.rightCounter.activeSelf);

		// Right is the wrong side at the first step. Its tooltip shows metal, the loss window
		// needs one more frame, and continuing drops the tries from 1 to 0.
		Click(game.rightButton);
		Assert.True(game.approveRight.activeSelf);
		Assert.Equal(Language.Get("res_metal"), UnityEngine.Object.FindObjectOfType<ResourceTooltip>().name.text);
		Click(game.approveRight);
		EngineHost.RunFrame();
		Assert.True(game.lossWindow.activeSelf);
		Assert.Equal(Language.Get("minigame_try_again"), game.lossText.text);
		Assert.True(game.stepsResultHolder.GetComponentInChildren<MinigameElement>().wrong.activeSelf);
		Click(game.lossWindow.transform.Find("LossContinue"));
		Assert.Equal(Language.Get("minigame_tries") + " 0", game.triesCounterLabel.text);

		// Left takes the Battery, leaving 0, and moves to the second step. Right then wins.
		Click(game.leftButton);
		Click(game.approveLeft);
		Assert.Equal(0, Count(map, Battery, Item.ItemType.Resource));
		Assert.Equal(steps[3], game.stepText.text);
		Click(game.rightButton);
		Click(game.approveRight);
		Assert.True(game.winWindow.activeSelf);
		Click(game.winWindow.transform.Find("WinContinue"));
		Assert.False(Hud.minigameRoot.activeSelf);
		Assert.Equal(DialogText("d65_n2_f2"), Line());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CaseOnTheSpotGivesEachItemTakeAllAndARandomDrawUntilClosed()
	{
		EventMapController map = Reach(66);
		Assert.True(Hud.CaseRoot.activeSelf);
		ItemElement[] cells = Hud.CaseItemRoot.GetComponentsInChildren<ItemElement>();
		// The cells come in the case's order. Taking the Battery cell raises the count to 2, and
		// TakeAll leaves 3 Medkits.
		Assert.Equal(new[] { Battery, Medkit }, cells.Select(c => c.Item.GetId()));
		Click(cells[0]);
		Assert.Equal(2, Count(map, Battery, Item.ItemType.Resource));
		EngineHost.RunFrame();
		Assert.True(Hud.CaseRoot.activeSelf);
		Click(Hud.CaseRoot.transform.Find("TakeAll"));
		Assert.Equal(3, Count(map, Medkit, Item.ItemType.Equipment));

		// Empty, the case goes on to the random one: one to three of the pool's set for no insight.
		EngineHost.RunFrames(2);
		Assert.True(Hud.CaseRoot.activeSelf);
		cells = Hud.CaseItemRoot.GetComponentsInChildren<ItemElement>();
		Assert.InRange(cells.Length, 1, 3);
		Assert.All(cells, c => Assert.Contains(c.Item.GetId(), new[] { Battery, Metal, Chip }));
		// Closing the random case ends the stop.
		Click(Hud.CaseRoot.transform.Find("CloseCase"));
		Assert.False(Hud.CaseRoot.activeSelf);
		Assert.True(map.nextNodeButton.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TrophiesShowTextGiveAnItemAndACaseToTakeHome()
	{
		EventMapController map = Reach(67);
		HudDialogController hud = Hud;
		Assert.True(hud.trophyRoot.activeSelf);
		Assert.Equal(DialogText("d67_n1_f1"), hud.trophyName.text);
		Assert.Equal(DialogText("d67_n1_f2"), hud.trophyDescription.text);
		Assert.Equal("idol", hud.trophyImage.sprite.name);
		// The trophy colours its own image, not the enemy avatar that the last replica hid.
		Assert.Equal(0, hud.enemyAvatar.color.a);
		GameObject take = hud.trophyRoot.transform.Find("TakeTrophy").gameObject;
		// The first trophy is only text, so the Rifle count stays 0. The second gives the rifle,
		// and the third adds case 2 to the save and a CaseElement under ResourceRoot. The trophy
		// window then closes.
		Click(take);
		Assert.Equal(0, Count(map, Rifle, Item.ItemType.Equipment));

		Assert.Equal(Language.Get("eq_rifle"), hud.trophyName.text);
		Click(take);
		Assert.Equal(1, Count(map, Rifle, Item.ItemType.Equipment));

		Assert.Equal(Language.Get("case_box"), hud.trophyName.text);
		Click(take);
		Assert.Contains(2, SaveController.Instance.CurrentInfo.cases);
		Assert.NotNull(map.ResourceRoot.GetComponentInChildren<CaseElement>(true));
		Assert.False(hud.trophyRoot.activeSelf);
		Assert.True(map.nextNodeButton.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LeavingEndsAtTheNextStopButtonAFinalReplicaTheLastPointTheNextStopOrHome()
	{
		EventMapController map = Reach(68);
		// Dialog 68 is met at several stops. At the first, answer 3 ends at the next stop button.
		Choose(Answers()[3]);
		Assert.True(map.nextNodeButton.activeSelf);

		JourneyTests.Travel(map);
		// At the second stop, answer 0 leads to the final replica. The first skip completes it
		// while the next button stays hidden, and the second skip hides the skip button and shows
		// the next button.
		Choose(Answers()[0]);
		Button skip = Hud.skipCharReplicaButton;
		EngineHost.RunFrames(5);
		skip.onClick.Invoke();
		Assert.Equal(DialogText("d68_f3"), Hud.CharReplicaLabel.text);
		Assert.False(map.nextNodeButton.activeSelf);
		skip.onClick.Invoke();
		Assert.False(skip.gameObject.activeSelf);
		Assert.True(map.nextNodeButton.activeSelf);

		JourneyTests.Travel(map);
		Assert.Equal(3, map.CurrentNode.Id);
		// At the third stop, answer 2 keeps node 3 and leaves 5 moves.
		Choose(Answers()[2]);
		Assert.Equal(3, map.CurrentNode.Id);
		Assert.Equal(5, Stat(map, UnitParametrs.MovesCurrent));
		// The key is deleted first, so HasKey proves that answer 1 wrote an autosave before moving
		// to node 4.
		PlayerPrefs.DeleteKey("autosave");
		Choose(Answers()[1]);
		Assert.True(PlayerPrefs.HasKey("autosave"));
		Assert.True(EngineHost.RunUntil(() => map.CurrentNode.Id == 4));

		// Answer 4 leads to the LoadingScene, with the lobby as its target.
		Choose(Answers()[4]);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
		Assert.Equal(SceneToLoad.lobby, SceneController.Instance.sceneToLoad);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WoundThatEmptiesHpShowsTheDeathScreen()
	{
		EventMapController map = JourneyTests.NewGame();
		JourneyTests.EndStop();
		// With hp at 20, dialog 61's hp change is expected to empty hp and raise the death
		// blocker.
		map.Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, 20);
		Start(61);
		Assert.True(map.journeyDeath.blocker.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MinigameLocksASideTooDearAndSurrenderTakesTheLossExit()
	{
		// Without the Battery, the left side is locked behind its not-enough button. Surrender
		// takes the loss exit to node 3's line.
		Reach(65);
		MinigameController game = Hud.minigame;
		Assert.False(game.leftButton.interactable);
		Assert.True(game.leftNotEnoughButt.activeSelf);
		Click(game.leftNotEnoughButt);
		Assert.Equal("NOT ENOUGH ITEMS", game.leftIcon.GetComponentInChildren<AdvicePopup>().adviceText.text);
		Click(game.transform.Find("Surrender"));
		Assert.False(Hud.minigameRoot.activeSelf);
		Assert.Equal(DialogText("d65_n3_f2"), Line());
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>Counts the starts of a node that a test dialog goes to.</summary>
	class Counter : DialogNodeBase
	{
		/// <summary>
		/// Records calls to OnStartNode instead of doing node work.
		/// </summary>
		public int Starts;
		public override void OnStartNode(Dialog dialog) { Starts++; }
	}

	[Fact]
	public void RandomNodeDrawsItsTargetsByWeight()
	{
		UnityEngine.Random.InitState(1);
		// The test relies on this bare component becoming DialogController.Instance, which holds
		// the dialog the random node draws in.
		new GameObject().AddComponent<DialogController>();
		var random = new DialogNodeRandom { Targets = { 1, 2 }, Chances = { 30, 70 } };
		Counter a = new Counter { Id = 1 }, b = new Counter { Id = 2 };
		Dialog dialog = new Dialog { Nodes = new System.Collections.Generic.List<DialogNodeBase> { random, a, b } };
		DialogController.Instance.CurrentDialog = dialog;
		for (int i = 0; i < 1000; i++)
			random.OnStartNode(dialog);
		// A weight of 30 out of 100 over 1000 draws gives about 300, so 250 to 350 allows the
		// spread. The sum of 1000 shows that each draw starts exactly one target.
		Assert.InRange(a.Starts, 250, 350);
		Assert.Equal(1000, a.Starts + b.Starts);
	}

	[Fact]
	public void RewardPoolDrawsTheSetOfTheHiddenCountAndAUniqueRewardOnce()
	{
		// The menu scene is loaded to reach DialogHud's reward pool prefab.
		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrame();
		RewardPool pool = DialogHud.RewardPoolPrefab.GetComponent<RewardPool>();
		Assert.Empty(pool.GenerateReward(100, 1, 3));
		// With 5, 3, 3 the pool is expected to give Chip, Key and Medkit and to record Key as
		// gathered. The same call then leaves Key out.
		Assert.Equal(new[] { Chip, Key, Medkit }, pool.GenerateReward(5, 3, 3).Select(r => r.ItemId).OrderBy(i => i));
		Assert.Contains(Key, SaveController.Instance.CurrentInfo.uniqueResourcesGathered);
		Assert.Equal(new[] { Chip, Medkit }, pool.GenerateReward(5, 3, 3).Select(r => r.ItemId).OrderBy(i => i));
	}

	[Fact]
	public void PrinterWrapsEachLineAloneAndReopensNestedTagsInOrder()
	{
		JourneyTests.NewGame();
		RetroPrinterScript printer = Hud.retroTyper;
		printer.lineWrap = true;
		printer.charactersPerLine = 4;
		// With 4 characters per line, "one" stays a line of its own, while "abc def" breaks at the
		// space. Each piece reopens <b><i> and closes them in reverse order, and the unmatched
		// </b> stays at the end of the last piece.
		printer.SetText("one\n<b><i>abc def</i></b></b>");
		Assert.Equal(new[] { "one", "<b><i>abc</i></b>", "<b><i>def</i></b></b>" }, printer.FullText);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>The copies that an editor makes: every field goes over and the lists are the copy's own.</summary>
	[Fact]
	public void DuplicatesKeepTheirFieldsAndOwnTheirListsAndAMinigameWithoutStepsCollectsItsTexts()
	{
		var answer = new DialogNodeAnswer { characterReward = CharacterReward.GOODWILL, Targets = { 1, 2 } };
		// Changing the copy's Targets and adding to its NeedItems and NeedParametr leave the
		// original untouched, which shows these lists are not shared.
		var answerCopy = (DialogNodeAnswer)answer.Duplicate();
		answerCopy.Targets[0] = 3;
		answerCopy.NeedItems.Add(new ItemData());
		answerCopy.NeedParametr.Add(new NeedUnitParametrs());
		Assert.Equal(CharacterReward.GOODWILL, answerCopy.characterReward);
		Assert.Equal(new[] { 1, 2 }, answer.Targets);
		Assert.Empty(answer.NeedItems);
		Assert.Empty(answer.NeedParametr);

		var fork = new DialogNodeFork { choiseList = { new ForkChoise { choiseText = "left", targetNodeID = 4 } } };
		var forkCopy = (DialogNodeFork)fork.Duplicate();
		// The fork's entries are copied too, since renaming the copy's choice keeps "left" in the
		// original.
		forkCopy.choiseList[0].choiseText = "right";
		Assert.Equal(4, forkCopy.choiseList[0].targetNodeID);
		Assert.Equal("left", fork.choiseList[0].choiseText);

		var battle = new DialogNodeStartBattle { monsterName = "bandit", isRandomMonster = true, isStrong = true, strongKoeff = 2,
			enemyPrefab = "enemy", backgroundPrefab = "back", battleEn = BattleBackEnum.Oasis, monsterEn = MonsterVisual.Robot };
		var battleCopy = (DialogNodeStartBattle)battle.Duplicate();
		battleCopy.Equipment.Add(new UnlockItemAction());
		// All eight battle fields carry over, while the copy's Equipment list is its own.
		Assert.Equal(new object[] { "bandit", true, true, 2f, "enemy", "back", BattleBackEnum.Oasis, MonsterVisual.Robot },
			new object[] { battleCopy.monsterName, battleCopy.isRandomMonster, battleCopy.isStrong, battleCopy.strongKoeff,
				battleCopy.enemyPrefab, battleCopy.backgroundPrefab, battleCopy.battleEn, battleCopy.monsterEn });
		Assert.Empty(battle.Equipment);

		Assert.True(((DialogNodeTrophy)new DialogNodeTrophy { isItem = true }.Duplicate()).isItem);
		var openCase = (DialogNodeOpenCase)new DialogNodeOpenCase { isRandom = true, minItems = 1, maxItems = 3 }.Duplicate();
		Assert.Equal(new object[] { true, 1, 3 }, new object[] { openCase.isRandom, openCase.minItems, openCase.maxItems });

		var dialog = new Dialog { Id = 5, DialogImagePath = "stranger", CharacterReplica = "hello", finalReplica = "bye",
			Nodes = new System.Collections.Generic.List<DialogNodeBase> { new DialogNodeMinigame() } };
		var dialogCopy = new Dialog(dialog);
		Assert.Equal(new[] { "stranger", "hello", "bye" }, new[] { dialogCopy.DialogImagePath, dialogCopy.CharacterReplica, dialogCopy.finalReplica });
		var ids = new System.Collections.Generic.List<int> { 0 };
		// The key follows the dN_nM_fK form that DialogText uses. A minigame without steps still
		// collects its field 2 as an empty string.
		Assert.Equal(string.Empty, dialog.CollectTextFields(ref ids, DialogNodeState.Any)["d5_n0_f2"]);
	}
}
