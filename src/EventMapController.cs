/*
 * Runs the journey map scene. Start builds the player's stats from the global settings and the
 * save, then starts a line fresh or restores the saved scenery, node and base state. Travel is a
 * loop: the next-stop button calls SetNextNode, and GoToNextNode builds a trajectory in the
 * current CustomParallax for the player spline to follow. OnNodeActivate then charges moves and
 * opens the node's dialog, and OnNodeComplete either sends the player home or shows the button
 * again, which autosaves. Each frame Update advances base mining, the idle advice pulse, the
 * blocker fade and the two-second black fade that FadeToNewParallax uses to swap scenery, and it
 * refreshes the stat panels and inventory elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EventMapController : MonoBehaviour
{
	#region Fileds

	public static int tilesOnScreen = 8;
	
	/// <summary>
	/// Assigned at the top of Start, so it is null until this controller's Start has run; methods
	/// here also call through it.
	/// </summary>
	public static EventMapController Instance { get; set; }
	public GameObject                newGamePrefab;
	public BaseSpawner               baseSpawner;
	public GameObject                scrollerArea;
	public MusicPlayer               musicPlayer;

	public Transform prefabHolderGlobal;
	public Transform prefabHolderPlayer;

	public List<InterfaceElement>    interfaceGroups;
	public List<GameObject>          changableLayerObjects;

	public tooltipcontroller                                    tooltipController;
	public UISoundPlayer                                        uiSounds;
	public JourneyCharAnimator                                  journeyCharAnimator;
	public CheckpointMap                                        checkpointMap;
	public CustomParallax                                       parallax;
	/// <summary>
	/// Path given to the last ChangeParallax call; GameSavingProcedure stores it as parallaxPrefab,
	/// and Start reloads that prefab on resume.
	/// </summary>
	private string                                              savedParallaxPath;
	public GameObject                                           NodeRef;
	public Transform                                            NodeRoot;
	public Transform                                            parallaxRoot;
	public ResourcePopup                                        journeyPopup;

	/// <summary>
	/// The node being travelled to. GoToNextNode fills it from CreateTrajectory's out parameter,
	/// and GenerateMap, Start and RunCurrentDialog fill it from GetCurrentNode.
	/// </summary>
	[HideInInspector]
	public MapNode NodeToActivate;
	[HideInInspector]
	public MapNode CurrentNode;
	[HideInInspector]
	public MapNode LastNode;
	
	/// <summary>
	/// Drives the home button and, in Update, the base mining timer.
	/// </summary>
	private bool baseAlreadyOpened;
	/// <summary>
	/// Seconds counted in Update while the base is found; saving rounds up, so 12.2 is stored as
	/// 13.
	/// </summary>
	private float baseMiningTimer;
    
	private int lastNodeIndex;
	private int lastNodePlace;
    
	public SplineController playerSpline;

	public Image characterAvatar;
	public Image MovementImage;
	public Text MovementLabel;
	public Text GoldLabel;

	public Image HpBar;
	public Text HpLabel;
	public GameObject armorIcon;
	public Text armorLabel;
	public GameObject shieldIcon;
	public Text shieldLabel;

	public Image WeightBar;
	public Text WeightLabel;

	public GameObject HomeButton;
	public GameObject nextNodeButton;
	public Transform adviceMessage;
	/// <summary>
	/// Seconds of idling before the advice message starts pulsing.
	/// </summary>
	public float timeToShowAdvice;
	private float adviceTimer;
	/// <summary>
	/// Set by ShowNextNodeButton and cleared by OnNextNodeButtonClick; the advice timer runs only
	/// while it is true.
	/// </summary>
	public bool isIdle;

	public Image fadeBack;
	/// <summary>
	/// Seconds since FadeToNewParallax began; Update runs the fade only while isSwitchingBack is
	/// set.
	/// </summary>
	private float switchbackTimer;
	private bool isSwitchingBack;

	public int LastSavePoint;

	public GlobalGameSettings GlobalGameSettings;
	[HideInInspector]
	public bool parallaxChanged;
	[HideInInspector]
	public bool blockAutosave;

	private int _currentStepIndex;
	private int _startPathIndex;

	/// <summary>
	/// Guards OnReturnToHouse so its save and scene load run at most once per scene; Start clears
	/// it.
	/// </summary>
	private bool _startSave;
	/// <summary>
	/// At the end of Start, each id is added to the player's items as a zero-count resource.
	/// </summary>
	public int[] characterIDs;

	private Branch currentBranch;

	#region UiEnablers
	
	/// <summary>
	/// Canvas group taken by SwitchUIElement; Update fades it while enableUI or disableUI is set.
	/// </summary>
	private CanvasGroup uiElementEnabler;
	private float uiTimer;

	private bool enableUI;
	private bool disableUI;

	#endregion

	#region Dialogues

	[HideInInspector]
	public bool showMovingReplica;
	public MovementChatting movingReplica;

	private bool parallaxLoaded;
	/// <summary>
	/// Set when new scenery finishes loading while a dialog is open; the next GoToNextNode runs the
	/// new node's dialog instead of travelling.
	/// </summary>
	private bool loadFirstNode;

	private string parallaxToLoad;

	#endregion
	
	public JourneyDeathScript journeyDeath;

	#region InventaryFelds
	
	public CanvasGroup InventoryDisabler;
	public CanvasGroup SpecialDisabler;

	public Transform EquipRoot;
	public Transform SpecialRoot;
	public Transform ResourceRoot;
	public Transform CharacterRoot;

	private List<GameObject> equipEmpty    = new List<GameObject>(6);
	private List<GameObject> specialEmpty  = new List<GameObject>(4);
	private List<GameObject> resourceEmpty = new List<GameObject>(2);

	private int resEmptySlots     = 3;
	private int equipEmptySlots   = 6;
	private int specialEmptySlots = 4;

	public GameObject        InventaryRef;
	public GameObject        CaseRef;
	public GameObject        CharacterRef;
	public ParticleSystem    inventoryDiod;

	private bool                        showResources;

	public InventoryTabs invTabs;

	/// <summary>
	/// One-based tab shown in the inventory; tabCount comes from invTabs.
	/// </summary>
	private int currentTab = 1;
	private int tabCount   = 1;

	#endregion

	public FistScript fistScript;

	/// <summary>
	/// Counter NextTab advances; Start sets it to 1.
	/// </summary>
	private int tabb;

	public Text characterCountB;
	public Text characterCountG;
	public Text characterCountR;

	public Transform   playerParamBar;
	private Vector3    playerParamBarStartPos;


	private bool showInterface = true;

	/// <summary>
	/// IsCurrentDialogBattle reports a battle whenever this list is not empty.
	/// </summary>
	public List<BattleUnitInterface> BattleUnits = new List<BattleUnitInterface>(4);
	/// <summary>
	/// Elements mirroring Player.Items.PlayerEquipments; UpdateInventary adds and removes entries
	/// every frame.
	/// </summary>
	public List<ItemElement>         Items       = new List<ItemElement>(4);

	private bool deleteShown;

	/// <summary>
	/// Picks which placeholder list RemoveEmptySlots destroys.
	/// </summary>
	private enum InventoryUpdate
	{
		equip,
		res,
		special
	}
	#endregion

	public Player Player = new Player();
	#region Methods

	/// <summary>
	/// Test button
	/// </summary>
	public void TestSkipButton()
	{
		DialogController.Instance.DialogHud.answerPanel.ClearAnswers();
		DialogController.Instance.DialogHud.CloseDialog();
		Instance.SetNextNode();
		Instance.journeyCharAnimator.StartFlying();
	}

	/// <summary>
	/// Loads a GameObject prefab from Resources and parents it under the player or global holder,
	/// resetting scale and local position to the holder's origin. A missing path makes
	/// Resources.Load return null, which Instantiate rejects.
	/// </summary>
	public void InstantiatePrefab(string path, bool onPlayer)
	{
		GameObject pref = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
		
		pref.transform.parent        = onPlayer ? prefabHolderPlayer : prefabHolderGlobal;
		pref.transform.localScale    = Vector3.one;
		pref.transform.localPosition = Vector3.zero;
	}
	
	#region UI
	public void OpenEscMenu()
	{
	}

	#endregion
	
	#region Get/Set
	/// <summary>
	/// Sets up a line without restoring a saved node. It hides the home button, sets spaceship
	/// mode, clears the base flags and mining timer, and clears isFirstRun so the next Start takes
	/// the resume path.
	/// </summary>
	private void FirstStartInit(bool isNewLine)
	{ 
		Debug.Log("Loading start. Is new line: " + isNewLine);
		HomeButton.SetActive(false);
		journeyCharAnimator.SwitchJourneyMode(JourneyCharacter.spaceship, false, 0);
		baseAlreadyOpened = false;
		SaveController.Instance.CurrentInfo.baseAlreadyFound = false;
		HomeButton.SetActive(baseAlreadyOpened);

		baseMiningTimer = 0;
		SaveController.Instance.CurrentInfo.isFirstRun = false;
		
		if (isNewLine)
		{
			// A new line starts in its own scenery with armor and shield at zero and HP refilled
			// to the maximum. The flag stays cleared, so the autosave below resumes the line
			// rather than starting it again.
			ChangeParallax("JParPr25End/####0.4.CapsuleParallax");
			SaveController.Instance.CurrentInfo.interactiveObjects.Clear();
			SaveController.Instance.CurrentInfo.isNewLine = false;
			Player.Parametrs.SetParametr(UnitParametrs.Armor, 0);
			Player.Parametrs.SetParametr(UnitParametrs.Shield, 0);
			Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, Player.Parametrs.GetParametr(UnitParametrs.HpMax));
	}
		else
		{
			ChangeParallax("journeyparallaxprefab/spaceparallax");
			// Fills the saved interface states; Start applies them through SwitchUIElement after
			// this method returns.
			SaveController.Instance.CurrentInfo.FillIfaceStates();
		}

		// Must follow ChangeParallax, because that call replaces the parallax object these loads
		// act on.
		parallax.LoadParallaxSprites();
		parallax.LoadTrajectoryTiles();

		journeyCharAnimator.StopFlying();

		// Activates the current node, charging its price and opening its dialog; it needs the
		// tiles loaded above.
		GenerateMap();
		
		if (!isNewLine)
		{
			// A fresh first run shows the intro text, tied to the player's spline interpolator and
			// placed at a fixed offset under the tooltip controller.
			GameObject intTextGo = Instantiate<GameObject>(newGamePrefab);
			intTextGo.transform.parent = tooltipController.transform;
			intTextGo.transform.localPosition = new Vector3(0f, -424f, 0f);

			intTextGo.GetComponent<IntroText>().Init(Player.PlayerTransform.GetComponent<SplineInterpolator>());
		}
		else
		{
			// A new line autosaves only after the first node is active, so the save holds that
			// node.
			GameSavingProcedure("autosave", true);
		}
	}

	/// <summary>
	/// Plays the teleport animation, waits 2.5 seconds, then calls OnReturnToHouse, which saves and
	/// loads the lobby once.
	/// </summary>
	public void TeleportToBase()
	{
		StartCoroutine(TeleportRoutine());
	}

	private IEnumerator TeleportRoutine()
	{
		journeyCharAnimator.PlayTeleport();
		yield return new WaitForSeconds(2.5f);

		OnReturnToHouse();
	}
	/// <summary>
	/// Looks up three resources by fixed database ids, sets each count to zero and appends them to
	/// PlayerEquipments.
	/// </summary>
	private void GiveZeroCharacters()
	{
		Resource red = DataBaseManager.GetElement(172, DataType.Resources) as Resource;
		red.SetCount(0);
		
		Resource green = DataBaseManager.GetElement(174, DataType.Resources) as Resource;
		green.SetCount(0);
		
		Resource blue = DataBaseManager.GetElement(175, DataType.Resources) as Resource;
		blue.SetCount(0);

		Player.Items.PlayerEquipments.Add(red);
		Player.Items.PlayerEquipments.Add(green);
		Player.Items.PlayerEquipments.Add(blue);
	}
	#endregion
	
	#region Unity

	/// <summary>
	/// The order matters. Parameters are set first, then the scene is started or restored, then the
	/// character entries are added, and finally the saved interface states are applied.
	/// </summary>
	private void Start()
	{
		Instance = this;
		
		tabb = 1;

		#region Add all pesistent settings

		GlobalGameSettings = global::GlobalGameSettings.Load();

		// Fill player parametrs with global settings

		_startSave = false;
		
		// With a save present, global values come first. A return from base then adds passive
		// effects, refills HP and takes only armor and shield from the save. Otherwise every saved
		// parameter overwrites the default.
		if (SaveController.Instance != null)
		{
			PlayerSaveInfo info = SaveController.Instance.CurrentInfo;
			
			foreach (SaveUnitParametrs param in GlobalGameSettings.Player.UnitParametrs)
			{
				Player.Parametrs.SetParametr(param.Parametrs, param.Value);
			}
			Player.Parametrs.SetParametr(UnitParametrs.MovesCurrent, Player.Parametrs.GetParametr(UnitParametrs.MovesMax));
			
			if (info.fromBase)
			{
				foreach (int id in info.PassiveEffects)
				{
					PassiveEffect effect = DataBaseManager.GetElement(id, DataType.PassiveEffect) as PassiveEffect;
					if (effect != null)
					{
						// Effects add to the current values, so HpMax 100 with a +20 effect
						// becomes 120 before HP is refilled below.
						Player.Parametrs.AddParametr(effect.StatID, effect.Delta);
					}
				}

				Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, Player.Parametrs.GetParametr(UnitParametrs.HpMax));

				foreach(SaveUnitParametrs param in info.UnitParametrs)
				{
					if (param.Parametrs == UnitParametrs.Armor || param.Parametrs == UnitParametrs.Shield)
					{
						Player.Parametrs.SetParametr(param.Parametrs, param.Value);
					}
				}
				// Cleared so the base bonuses aren't added again on a later load.
				SaveController.Instance.CurrentInfo.fromBase = false;
			}
			else
			{
				foreach (SaveUnitParametrs param in info.UnitParametrs)
				{
					Player.Parametrs.SetParametr(param.Parametrs, param.Value);
				}
			}

			// Rebuilds the carried items from the saved travel list.
			Player.Items.LoadItems(info.TravelItems);
		}
		else
		{
			// Without a save, the global parameters and global passive effects alone make up the
			// player.
			foreach (SaveUnitParametrs param in GlobalGameSettings.Player.UnitParametrs)
			{
				Player.Parametrs.SetParametr(param.Parametrs, param.Value);
			}

			foreach (int id in GlobalGameSettings.Player.PassiveEffects)
			{
				PassiveEffect effect = DataBaseManager.GetElement(id, DataType.PassiveEffect) as PassiveEffect;
				if (effect != null)
				{
					Player.Parametrs.AddParametr(effect.StatID, effect.Delta);
				}
			}
		}
		
		// Moves are refilled after all saved values, so MovesMax 10 with a saved MovesCurrent of 3
		// starts at 10.
		Player.Parametrs.SetParametr(UnitParametrs.MovesCurrent, Player.Parametrs.GetParametr(UnitParametrs.MovesMax));
		#endregion


		// A save past its first run either starts a new line or resumes; a first run goes to
		// FirstStartInit(false).
		if (!SaveController.Instance.CurrentInfo.isFirstRun)
		{
			if (SaveController.Instance.CurrentInfo.isNewLine)
			{
				FirstStartInit(true);
			}
			else
			{
				// Reloads the saved scenery prefab, then restores its exact state when one was
				// saved or builds fresh sprites and tiles.
				ChangeParallax(SaveController.Instance.CurrentInfo.parallaxPrefab);
				if (SaveController.Instance.CurrentInfo.parallaxState != null)
					parallax.RestoureParallaxState(SaveController.Instance.CurrentInfo.parallaxState);
				else
				{
					parallax.LoadParallaxSprites();
					parallax.LoadTrajectoryTiles();
				}

				if (SaveController.Instance.CurrentInfo.fromBase)
				{
					foreach (int id in SaveController.Instance.CurrentInfo.PassiveEffects)
					{
						PassiveEffect effect = DataBaseManager.GetElement(id, DataType.PassiveEffect) as PassiveEffect;
						if (effect != null)
						{
							Player.Parametrs.AddParametr(effect.StatID, effect.Delta);
						}
					}

					Player.Parametrs.SetParametr(UnitParametrs.HpCurrent, Player.Parametrs.GetParametr(UnitParametrs.HpMax));

					foreach(SaveUnitParametrs param in SaveController.Instance.CurrentInfo.UnitParametrs)
					{
						if (param.Parametrs == UnitParametrs.Armor || param.Parametrs == UnitParametrs.Shield)
						{
							Player.Parametrs.SetParametr(param.Parametrs, param.Value);
						}
					}
					SaveController.Instance.CurrentInfo.fromBase = false;
				}

				baseAlreadyOpened = SaveController.Instance.CurrentInfo.baseAlreadyFound;
				HomeButton.SetActive(baseAlreadyOpened);

				baseMiningTimer = SaveController.Instance.CurrentInfo.baseState.secondsMined;

				// Places the player on the saved node without travel. Only the parallax's
				// OnNodeActivate runs, so no moves are charged and no dialog opens. The next-stop
				// button then appears and autosaves.
				parallax.TeleportToCurrentNode(playerSpline.transform as RectTransform);
				CurrentNode = NodeToActivate = parallax.GetCurrentNode();
			
				journeyCharAnimator.StopFlying();
				parallax.OnNodeActivate();
				
				ShowNextNodeButton();
			}
		}
		else
		{
			Debug.Log(" IS FIRST LINE ");
			FirstStartInit(false);
		}

		// Takes the player out of battle so UpdateParametrs refreshes the panels each frame.
		Player.SetInBattle(false);

		foreach (int i in characterIDs)
		{
			ItemData characterData = new ItemData();
			characterData.Type = Item.ItemType.Resource;
			characterData.ItemId = i;
			characterData.Count = 0;

			Player.Items.AddEquipment(characterData);
		}

		// Reapplies each saved interface visibility; a background blocker fades over a second
		// rather than switching at once.
		foreach (InterfaceState state in SaveController.Instance.CurrentInfo.ifaceStates)
		{
			SwitchUIElement(state.type, state.enable);
		}
	}

	/// <summary>
	/// Puts every listed object on the "GameObject" layer when true and on "UI" when false;
	/// ChangeParallax passes whether the new prefab is off the UI layer.
	/// </summary>
	public void ChangeCharacterLayer(bool isDayNight)
	{
		foreach (GameObject item in changableLayerObjects)
		{
			item.layer = LayerMask.NameToLayer(isDayNight ? "GameObject" : "UI");
		}
	}
	
	#region NodeMethods
	/// <summary>
	/// A pending loadFirstNode takes priority: the new node's dialog runs and no travel starts.
	/// Otherwise the scroller is hidden and the spline is rebuilt from the trajectory, reset to its
	/// start and timed by the node's speed.
	/// </summary>
	public void GoToNextNode()
	{
		if (loadFirstNode)
		{
			RunCurrentDialog();
			loadFirstNode = false;
			return;
		}
		
		scrollerArea.SetActive(false);

		parallax.CreateTrajectory(playerSpline.SplineRoot.transform, out NodeToActivate);
		playerSpline.LoadSplineTransforms();
		playerSpline.TeleportToStart();
		playerSpline.SetParallax(parallax);
		playerSpline.Duration = NodeToActivate.NodeSpeed;
		
		StartCoroutine(GoCoroutine());
	}
	
	/// <summary>
	/// Acts on every group of the given type. A background blocker fades through Update over one
	/// second, other canvas groups switch alpha and raycasts at once, and groups without a
	/// CanvasGroup are toggled active.
	/// </summary>
	public void SwitchUIElement(InterfaceType type, bool enable)
	{
		foreach (InterfaceElement item in interfaceGroups)
		{
			if (item.type == type)
			{
				if (item.obj.GetComponent<CanvasGroup>() != null)
				{
					uiElementEnabler = item.obj.GetComponent<CanvasGroup>();
					if (item.type == InterfaceType.backgroundBlocker)
					{
						enableUI = enable;
						disableUI = !enable;
						uiTimer = 0;
					}
					else
					{
						item.obj.GetComponent<CanvasGroup>().alpha = enable ? 1 : 0;
						item.obj.GetComponent<CanvasGroup>().blocksRaycasts = enable;
					}
				}
				else
				{
					item.obj.SetActive(enable);
				}
			}
		}
	}
	/// <summary>
	/// After a 0.1-second wait the spline starts following, with OnNodeActivate as its completion
	/// callback.
	/// </summary>
	private IEnumerator GoCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		
		playerSpline.FollowSpline(OnNodeActivate);
		if (Instance.journeyCharAnimator != null)
		{
			Instance.journeyCharAnimator.StartFlying();
		}
	}
	
	/// <summary>
	/// Starts travel and hides the idle UI: the next and home buttons and the advice message.
	/// Clearing isIdle stops the advice timer.
	/// </summary>
	public void OnNextNodeButtonClick()
	{
		Instance.SetNextNode();
		nextNodeButton.SetActive(false);

		isIdle = false;
		HomeButton.SetActive(false);
		adviceMessage.gameObject.SetActive(false);

		if (showMovingReplica)
		{
			movingReplica.ShowReplica(Player.Items.lastPersonalityGiven);
		}
	}

	/// <summary>
	/// Shows the idle state for the node: the next button, the home button once the base is found,
	/// and a restarted advice timer. It autosaves unless blockAutosave asks for a skip.
	/// </summary>
	public void ShowNextNodeButton()
	{
		nextNodeButton.SetActive(true);
		
		if (baseAlreadyOpened)
		{
			HomeButton.SetActive(true);
		}

		adviceTimer = 0;
		isIdle = true;

		if(!blockAutosave)
			GameSavingProcedure("autosave", true);
		else
			blockAutosave = false;
	}
	
	public void OnNodeComplete()
	{
		// With no moves left the player is sent home, with no autosave or next-stop button after
		// it; OnReturnToHouse guards against a second scene load with _startSave.
		if (Player.Parametrs.GetParametr(UnitParametrs.MovesCurrent) <= 0)
		{
			OnReturnToHouse();
			return;
		}
		
		if (CurrentNode == null)
		{
			return;
		}
		// LastNode is recorded only for a completed node that exists.
		LastNode = CurrentNode;
		ShowNextNodeButton();
	}

	public void SetNextNode()
	{
		nextNodeButton.SetActive(false);
		GoToNextNode();
	}
	
	/// <summary>
	/// Runs when the spline arrives. It charges the node's price in moves, restores the scroller,
	/// records CurrentNode and its id as LastSavePoint, stops the flight and hands the node's
	/// dialog to DialogController.
	/// </summary>
	private void OnNodeActivate()
	{
		Player.RetrieveMoves(NodeToActivate.NodePrice);
		scrollerArea.SetActive(true);
		CurrentNode = NodeToActivate;
		movingReplica.DisableBubble();
		showMovingReplica = false;

		journeyCharAnimator.StopFlying();
		LastSavePoint = CurrentNode.Id;
		parallax.OnNodeActivate();
		
		Dialog dialog = DataBaseManager.GetElement(CurrentNode.dialogID, DataType.Dialog) as Dialog;
		DialogController.Instance.SetDialog(dialog);
	}
	
	/// <summary>
	/// Writes the scene into CurrentInfo before saving: the node name, a screenshot path, the
	/// scenery path and state, and the mining seconds rounded up. A saveName of "autosave" gives
	/// persistentDataPath + "/autosave.png".
	/// </summary>
	public void GameSavingProcedure(string saveName, bool isGlobalMap = true)
	{
		Debug.Log("Game saving procedre. Savename: " + saveName);
		SaveController.Instance.CurrentInfo.activeNodeName = saveName;
		SaveController.Instance.CurrentInfo.screenshotPath = Application.persistentDataPath + "/" + saveName + ".png";
		Application.CaptureScreenshot(SaveController.Instance.CurrentInfo.screenshotPath);
		SaveController.Instance.CurrentInfo.parallaxPrefab = savedParallaxPath;
		SaveController.Instance.CurrentInfo.parallaxState = parallax.GetParallaxState();
		SaveController.Instance.SetMiningTimer((int) Mathf.Ceil(baseMiningTimer));
		SaveController.Instance.SaveGame(isGlobalMap, saveName);
	}

	public void RewriteLastAutosave(string saveName)
	{
		SaveController.Instance.RewriteAutosave(saveName);
	}
	#endregion
	
	#region Focus
	/// <summary>
	/// Replaces the scenery. It stops the spline, destroys the old parallax, loads the new prefab
	/// under parallaxRoot, sets the character layer and switches or fades the music. Sprites and
	/// tiles aren't loaded here; callers load them or restore a saved state afterwards.
	/// </summary>
	private void ChangeParallax(string path)
	{
		if (playerSpline != null)
		{
			playerSpline.StopInterpolation();
		}

		if (parallax != null)
		{
			Destroy(parallax.gameObject);
		}

		// Frees assets left unreferenced by the destroyed scenery before the next prefab loads.
		Resources.UnloadUnusedAssets();

		Debug.Log("Loading new level: " + path);
		
		GameObject pref = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
		parallax = pref.GetComponent<CustomParallax>();
		
		pref.transform.parent                 = parallaxRoot;
		pref.transform.localScale             = Vector3.one;
		pref.transform.localPosition          = Vector3.zero;
		savedParallaxPath                     = path;

		ChangeCharacterLayer(LayerMask.LayerToName(pref.layer) != "UI");
		parallaxChanged                       = true;

		if (parallax.music != null)
		{
			musicPlayer.SwitchTrack(parallax.music);
		}
		else
		{
			musicPlayer.FadeOut();
		}
		
		// Clears the new-line flag on every scenery change.
		SaveController.Instance.CurrentInfo.isNewLine = false;
	}

	private void OpenCheckpointMap()
	{
		checkpointMap.gameObject.SetActive(true);
		checkpointMap.LoadCheckpoints();
	}

	/// <summary>
	/// Places the player on the parallax's current node and activates it as if travel had ended
	/// there.
	/// </summary>
	public void GenerateMap(int startCheckpointID = -1)
	{
		parallax.TeleportToCurrentNode(playerSpline.transform as RectTransform);
		NodeToActivate = parallax.GetCurrentNode();

		OnNodeActivate();
	}

	/// <summary>
	/// Only records the request. Update fades to black over the first second, swaps the scenery
	/// once past one second, fades back in up to two seconds, and blocks clicks through fadeBack
	/// until then.
	/// </summary>
	public void FadeToNewParallax(string parallaxPath)
	{
		blockAutosave = true;
		
		parallaxToLoad = parallaxPath;
		parallaxLoaded = false;
		isSwitchingBack = true;
		switchbackTimer = 0f;

		fadeBack.raycastTarget = true;
	}
	#endregion

	#endregion
	
	// Update is called once per frame
	void Update()
	{
		if (baseAlreadyOpened)
		{
			// Mining time advances only once the base has been found.
			baseMiningTimer += Time.deltaTime;
		}

		if (Player != null)
		{
			Player.UpdatePlayer();
			UpdateParametrs();
			UpdateInventary();
		}

		if (isIdle)
		{
			adviceTimer += Time.deltaTime;
			
			if (adviceTimer > timeToShowAdvice)
			{
				if (!adviceMessage.gameObject.activeSelf)
				{
					adviceMessage.gameObject.SetActive(true);
				}
				
				// The pulse repeats every π/2 seconds, about 1.57; at an adviceTimer of about
				// 0.785 the alpha is 1.
				float alpha = Mathf.Abs(Mathf.Sin(adviceTimer * 2f));
				adviceMessage.GetComponent<CanvasGroup>().alpha = alpha;
			}
		}
		
		#region UIVisibility
			// The blocker fades in linearly over one second, so at 0.5 s its alpha is 0.5. It
			// takes raycasts only once fully shown.
			if (enableUI)
			{
				uiTimer += Time.deltaTime;
				
				if (uiTimer < 1f)
				{
					uiElementEnabler.alpha = Mathf.Lerp(0, 1f, uiTimer);
				}
				else
				{
					uiElementEnabler.alpha = 1;
					uiElementEnabler.blocksRaycasts = true;

					enableUI = false;
					uiTimer      = 0;
				}
			}

			// The fade out keeps blocking raycasts until its alpha reaches 0.
			if (disableUI)
			{
				uiTimer += Time.deltaTime;
				
				if (uiTimer < 1f)
				{
					uiElementEnabler.alpha = Mathf.Lerp(1f, 0, uiTimer);
				}
				else
				{
					uiElementEnabler.alpha = 0;
					uiElementEnabler.blocksRaycasts = false;

					disableUI = false;
					uiTimer      = 0;
				}
			}
			
		#endregion

		#region FadeBack

		if (isSwitchingBack)
		{
			switchbackTimer += Time.deltaTime;

			if (switchbackTimer > 2f)
			{
				isSwitchingBack = false;

				fadeBack.raycastTarget = false;
				fadeBack.color = new Color(0f, 0f, 0f, 0f);
			}
			else if (switchbackTimer > 1f)
			{
				// Guarded by parallaxLoaded, so the swap runs on the first frame past one second
				// and not on later ones.
				if (!parallaxLoaded)
				{
					ChangeParallax(parallaxToLoad);
	
					parallax.LoadParallaxSprites();
					parallax.LoadTrajectoryTiles();
					parallax.TeleportToCurrentNode(playerSpline.transform as RectTransform);

					parallaxLoaded = true;

					// An open dialog defers the new node's dialog to the next GoToNextNode through
					// loadFirstNode; otherwise it runs now.
					if (DialogController.Instance.DialogHud.DialogRoot.activeSelf)
					{
						loadFirstNode = true;
					}
					else
					{
						RunCurrentDialog();
					}

					journeyCharAnimator.StopFlying();
				}
				
				// At 1.5 s this gives Lerp(1, 0, 0.5), half-transparent black.
				float alpha = Mathf.Lerp(1f, 0f, switchbackTimer - 1f);
				fadeBack.color = new Color(0f, 0f, 0f, alpha);
			}
			else
			{
				float alpha = Mathf.Lerp(0f, 1f, switchbackTimer);
				fadeBack.color = new Color(0f, 0f, 0f, alpha);
			}
		}
		#endregion

	}

	/// <summary>
	/// Activates the parallax's current node without travel. It charges the price, sets CurrentNode
	/// and opens the dialog, but leaves LastSavePoint and the scroller unchanged.
	/// </summary>
	private void RunCurrentDialog()
	{
		NodeToActivate = parallax.GetCurrentNode();
		Player.RetrieveMoves(NodeToActivate.NodePrice);

		CurrentNode = NodeToActivate;
		parallax.OnNodeActivate();
		
		Dialog dialog = DataBaseManager.GetElement(CurrentNode.dialogID, DataType.Dialog) as Dialog;
		DialogController.Instance.SetDialog(dialog);
	}
	
	#region CommonUI
	/// <summary>
	/// Changes only alpha, not raycast blocking, and leaves groups without a CanvasGroup alone. The
	/// inventory group stays hidden while a battle runs.
	/// </summary>
	public void ShowInterfaces(bool st)
	{
		foreach (InterfaceElement item in interfaceGroups)
		{
			if (item.obj.GetComponent<CanvasGroup>() != null)
			{
				if (item.obj.GetComponent<CanvasGroup>() == InventoryDisabler && DialogController.Instance.DialogHud.battleController.IsRunningBattle())
				{
					item.obj.GetComponent<CanvasGroup>().alpha = 0;
				}
				else
				{
					item.obj.GetComponent<CanvasGroup>().alpha = st ? 1 : 0;
				}
			}
		}
	}

	/// <summary>
	/// Skipped while the player is in battle, unless the battle code asks for a refresh.
	/// </summary>
	public void UpdateParametrs(bool calledFromBattle = false)
	{
		if (!Player.IsInBattle() || calledFromBattle)
		{
			#region UpdatePanels

			#region Moves&Gold
			float movesMax        = Player.Parametrs.GetParametr(UnitParametrs.MovesMax);
			float movesCurrent    = Player.Parametrs.GetParametr(UnitParametrs.MovesCurrent);

			MovementImage.fillAmount = movesCurrent / movesMax;
			MovementLabel.text = movesCurrent + "/" + movesMax;
			#endregion

			#region Hp&Parametrs
			float hpMax        = Player.Parametrs.GetParametr(UnitParametrs.HpMax);
			float hpCurrent    = Player.Parametrs.GetParametr(UnitParametrs.HpCurrent);

			// Mathf.Lerp clamps its factor, so the bar stays between 0.15 and 1: 50 of 100 HP
			// gives 0.575, and negative HP gives 0.15.
			HpBar.fillAmount = Mathf.Lerp(0.15f, 1f, hpCurrent / hpMax);
			if (hpCurrent < 0)
				hpCurrent = 0;
			HpLabel.text = hpCurrent + "/" + hpMax;


			float armor  = Player.Parametrs.GetParametr(UnitParametrs.Armor);
			armorLabel.text = armor.ToString();

			// Armor and shield icons appear only for values above zero.
			if (armor > 0)
			{
				armorIcon.SetActive(true);
			}
			else
			{
				armorIcon.SetActive(false);
			}
			
			float shield = Player.Parametrs.GetParametr(UnitParametrs.Shield);
			shieldLabel.text = shield.ToString();
			if (shield > 0)
			{
				shieldIcon.SetActive(true);
			}
			else
			{
				shieldIcon.SetActive(false);
			}
			
			float gold            = Player.Parametrs.GetParametr(UnitParametrs.ScramCurrent);
			GoldLabel.text     = gold.ToString();

			#endregion

			#endregion
		}
	}
	#endregion

	#region Inventary

	/// <summary>
	/// Counts item elements under EquipRoot, inactive ones included, and moves back to the last tab
	/// when the current one no longer exists.
	/// </summary>
	public void UpdateInventoryTabs()
	{
		ItemElement[]    inventoryElements = EquipRoot.GetComponentsInChildren<ItemElement>(true);
		tabCount = invTabs.UpdateTabsCount(inventoryElements.Length);

		if (currentTab > tabCount)
		{
			SetActiveTab(tabCount);
		}
	}

	/// <summary>
	/// Cycles through the tabs, so with three tabs it goes 1, 2, 3, 1.
	/// </summary>
	public void NextTab()
	{
		tabb++;

		if (tabb > tabCount)
		{
			tabb = 1;
		}

		SetActiveTab(tabb);
	}
	
	/// <summary>
	/// Each tab shows seven elements in hierarchy order: tab 1 shows 0 to 6, tab 2 shows 7 to 13
	/// and tab 3 shows 14 onward. Other indices only record currentTab.
	/// </summary>
	public void SetActiveTab(int index)
	{
		ItemElement[]    inventoryElements = EquipRoot.GetComponentsInChildren<ItemElement>(true);

		currentTab = index;
		
		if (index == 1)
		{
			invTabs.SetActiveTab(index);
			for (int i = 0; i < inventoryElements.Length; i++)
			{	
				if (i < 7)
				{
					inventoryElements[i].gameObject.SetActive(true);
				}
				else
				{
					inventoryElements[i].gameObject.SetActive(false);
				}
			}
		}
		
		if (index == 2)
		{
			invTabs.SetActiveTab(index);
			for (int i = 0; i < inventoryElements.Length; i++)
			{
				if (i >= 7 && i < 14)
				{
					inventoryElements[i].gameObject.SetActive(true);
				}
				else
				{
					inventoryElements[i].gameObject.SetActive(false);
				}
			}	
		}

		if (index == 3)
		{
			invTabs.SetActiveTab(index);
			for (int i = 0; i < inventoryElements.Length; i++)
			{
				if (i >= 14)
				{
					inventoryElements[i].gameObject.SetActive(true);
				}
				else
				{
					inventoryElements[i].gameObject.SetActive(false);
				}
			}	
		}
		
	}
	
	public void ResourceButton()
	{
		showResources = !showResources;
		ResourceRoot.gameObject.SetActive(showResources);
	}

	
	/// <summary>
	/// Clean up all  empty items
	/// </summary>
	/// <param name="mode"></param>
	private void RemoveEmptySlots(InventoryUpdate mode)
	{
		switch (mode)
		{
		case InventoryUpdate.equip:
			foreach (GameObject go in equipEmpty)
			{
				Destroy(go);
			}
			equipEmpty.Clear();
			break;
		case InventoryUpdate.res:
			foreach (GameObject go in resourceEmpty)
			{
				Destroy(go);
			}
			resourceEmpty.Clear();
			break;
		case InventoryUpdate.special:
			foreach (GameObject go in specialEmpty)
			{
				Destroy(go);
			}
			specialEmpty.Clear();
			break;
		}
	}

	public void PlacePlayerParamsForBattle()
	{
	}

	public void PlacePlayerParamsForJourney()
	{
	}

	/// <summary>
	/// Update inventary
	/// </summary>
	private void UpdateInventary()
	{
		// Removes elements whose item is gone. Stepping i back rechecks the element that moved
		// into slot i.
		for (int i = 0; i < Items.Count; i++)
		{
			Item item = Player.Items.GetEquipment(Items[i].Item.External_id, Items[i].Item.Type);
			
			if (item != null)
			{
				Items[i].UpdateItemElement(item);
			}
			else
			{
				Destroy(Items[i].gameObject);
				Items.RemoveAt(i);
				i--;
			}
		}

		// Adds an element for each equipment entry that has none, except equipment id 142.
		foreach (Item item in Player.Items.PlayerEquipments)
		{
			if (!HasItemElement(item.External_id, item.Type))
			{
				if (item.External_id == 142 && item.Type == Item.ItemType.Equipment)
				{
					continue;
				}
				ItemElement itemElement = AddItemElement(item);
				itemElement.UpdateItemElement(item);
				Items.Add(itemElement);
			}
		}

		// Runs every frame, so tabs are recounted and reapplied after each sync.
		UpdateInventoryTabs();
		SetActiveTab(currentTab);
	}


	/// <summary>
	/// Toggles delete controls on non-special resources only; elements added afterwards don't take
	/// the shown state.
	/// </summary>
	public void OnDeleteButtonClick()
	{
		deleteShown = !deleteShown;
		
		foreach (ItemElement item in Items)
		{
			if (item.Item as Resource != null)
			{
				Resource resource = item.Item as Resource;
				if (!resource.specialItem)
				{
					if (deleteShown)
					{
						item.ShowDelete();	
					}
					else
					{
						item.HideDelete();
					}
				}
				
			}
			
		}
	}

	/// <summary>
	/// A match needs both the id and the type to agree.
	/// </summary>
	private bool HasItemElement(int id, Item.ItemType type)
	{
		foreach (ItemElement item in Items)
		{
			if (item.Item.External_id == id && item.Item.Type == type)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Resizes Items to count by appending blank elements or destroying from the front; five
	/// elements with a count of 3 lose the first two.
	/// </summary>
	private void UpdateItems(int count)
	{
		int difference = count - Items.Count;

		if (difference > 0)
		{
			for (int i = 0; i < difference; i++)
			{
				Items.Add(AddItemElement(new Item()));
			}
		}

		if (difference < 0)
		{
			for (int i = 0; i < Mathf.Abs(difference); i++)
			{
				Destroy(Items[0].gameObject);
				Items.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Non-special resources go under ResourceRoot, artefacts under SpecialRoot, and characters
	/// under CharacterRoot with CharacterRef. Other special resources and all non-resources go
	/// under EquipRoot.
	/// </summary>
	private ItemElement AddItemElement(Item item)
	{
		Transform addPar = EquipRoot;
		bool isCharacter = false;

		if (item as Resource != null)
		{
			Resource resourceItem = item as Resource;
			if (resourceItem.specialItem)
			{
				if (resourceItem.specialType == ResourceSpecialType.artefact)
				{
					addPar = SpecialRoot;
				}
				else if (resourceItem.specialType == ResourceSpecialType.character)
				{
					isCharacter = true;
					addPar      = CharacterRoot;
				}
			}
			else
			{
				addPar = ResourceRoot;
				if (resEmptySlots == 0)
				{
					resEmptySlots = 2;
				}
				else
				{
					resEmptySlots--;
				}
			}
		}
		else
		{
			addPar = EquipRoot;
		}

		GameObject pref = Instantiate(isCharacter ? CharacterRef : InventaryRef);
		pref.transform.SetParent(addPar);
		pref.transform.localPosition = Vector3.zero;
		pref.transform.localRotation = Quaternion.identity;
		pref.transform.localScale    = Vector3.one;

		ItemElement itemElement = pref.GetComponent<ItemElement>();

		if (!isCharacter)
		{
			itemElement.OnCreate(item, null, false);
		}
		else
		{
			itemElement.OnCreate(item);
		}

		
		return itemElement;
	}

	/// <summary>
	/// Records the case id in the save, then builds a case element under ResourceRoot outside
	/// Items, so UpdateInventary doesn't manage it.
	/// </summary>
	public void AddCase(Case cs)
	{
		SaveController.Instance.CurrentInfo.cases.Add(cs.caseID);
		
		GameObject pref = Instantiate(CaseRef);
		pref.transform.SetParent(ResourceRoot);
		pref.transform.localPosition = Vector3.zero;
		pref.transform.localRotation = Quaternion.identity;
		pref.transform.localScale = Vector3.one;
		
		CaseElement caseElement = pref.GetComponent<CaseElement>();
		caseElement.SetupNewItem(cs);
	}
	#endregion


	/// <summary>
	/// Adds one mobile menu panel to each scene root named "Canvas", set as its last sibling so it
	/// draws on top.
	/// </summary>
	public void ShowMobileMenu()
	{
		foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects())
		{
			if (go.name == "Canvas")
			{
				GameObject panel = Instantiate(Resources.Load("MainMenuMobile", typeof(GameObject))) as GameObject;
				panel.transform.parent = go.transform;

				RectTransform rt = panel.transform as RectTransform;
				rt.SetAsLastSibling();
				rt.localScale = Vector3.one;
				rt.localPosition = Vector3.zero;
			}
		}
	}

	
	public void RemoveItem(ItemData item)
	{
		if (Player != null)
		{
			Player.Items.RemoveEquipment(item);
		}
	}

	/// <summary>
	/// Ends the fight, closes the battle window and reloads the autosave.
	/// </summary>
	public void OnPlayerDead()
	{
		DialogController.Instance.DialogHud.battleController.EndFight();
		DialogController.Instance.DialogHud.CloseBattleWindow();

		SaveController.Instance.Load("autosave");
	}
	
	/// <summary>
	/// Removes the default weapon from the carried items, saves the map with the mining seconds
	/// rounded up, and loads the lobby through LoadingScene.
	/// </summary>
	public void OnReturnToHouse()
	{
		if (!_startSave)
		{
			_startSave = true;
			Equipment equip = DataBaseManager.GetElement(GlobalGameSettings.DefaultWeapon, DataType.Equipment) as Equipment;

			Player.Items.RemoveEquipment(new ItemData(equip));

			SaveController.Instance.SetMiningTimer((int)Mathf.Ceil(baseMiningTimer));
			SaveController.Instance.SaveMap();

			SceneController.Instance.sceneToLoad = SceneToLoad.lobby;
			SceneManager.LoadScene("LoadingScene");
		}
	}
	
	public bool IsCurrentDialogBattle()
	{
		if (BattleUnits.Count > 0)
		{
			return true;
		}
		return false;
	}
	
	#endregion
}
