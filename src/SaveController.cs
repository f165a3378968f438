/*
 * Keeps one persistent player save record in memory and stores it in PlayerPrefs as PlayerSaveInfo
 * XML under its save name. Alongside it are an XML list of all save names under the Saves key and
 * a separate autosave entry. Helpers read and change the travel items and scrap inside that
 * record, and SaveGame, SaveMap and SaveBase refresh it from the lobby base state or from the map
 * player before writing. Load, OnStartNewGame and RemoveSave switch or drop slots and go through
 * LoadingScene, and Update opens or closes the escape menu on Escape.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SaveController : MonoBehaviour
{
	public PlayerSaveInfo CurrentInfo;
	public bool escShown = false;
	public Texture2D cursorTexture;
	/// <summary>
	/// Set by the first instance to wake; later copies destroy themselves in Awake.
	/// </summary>
	public static SaveController Instance { get; set; }

	public bool menuBlock = false;

	private void Awake ()
	{
		if (Instance != null) {
			Destroy (gameObject);
		} else {
			// The surviving instance is kept across scene loads and starts with the autosave, when
			// one exists, as CurrentInfo.
			DontDestroyOnLoad (this);
			Cursor.SetCursor(cursorTexture, new Vector2(), CursorMode.Auto);
			Instance = this;
            InitAutosaveLoad();
		}
	}

    void Start()
    {
        StartCoroutine(StartSess());
    }

    IEnumerator StartSess()
    {
        // Waits half a second, then starts an analytics session only if that singleton exists.
        yield return new WaitForSeconds(0.5F);
        if(StarStoryAnalytics.Instance != null)
        {
            StarStoryAnalytics.Instance.SendStartSession();
        }        
    }

    IEnumerator SetRes(int w, int h, bool f)
    {
        yield return new WaitForSeconds(0.05F);
        Debug.Log("Setting "+ w+h+f);
        UnityEngine.Screen.SetResolution(w,h,f);
    }

    public void ConnectToLobby(Clock clk)
    {
        CurrentInfo.baseState.SetMainClock(clk);
    }

    public List<ItemData> GetTravelItems()
    {
        return CurrentInfo.TravelItems;
    }

    public void SetMiningTimer(int seconds)
    {
        CurrentInfo.baseState.secondsMined = seconds;
    }

    public void SetInterfaceState(InterfaceType type, bool state)
    {
        foreach (var iface in CurrentInfo.ifaceStates) {
            if (iface.type == type) {
                iface.enable = state;
            }
        }
    }

    /// <summary>
    /// Reads the first ScramCurrent entry of the saved parameters; returns 0 when there is none.
    /// </summary>
    public int GetTravelScrap()
    {
        foreach (var param in CurrentInfo.UnitParametrs)
        {
            if (param.Parametrs == UnitParametrs.ScramCurrent)
            {
                return System.Convert.ToInt32(param.Value);
            }
        }
        return 0;
    }

    /// <summary>
    /// Stores the given list itself, so later changes by the caller show in the save; scrap is
    /// overwritten only on existing ScramCurrent entries and never added.
    /// </summary>
    public void SaveTravelItems(List<ItemData> items, int scrap)
    {
        CurrentInfo.TravelItems = items;
        foreach (var param in CurrentInfo.UnitParametrs)
        {
            if (param.Parametrs == UnitParametrs.ScramCurrent)
            {
                param.Value = scrap;
            }
        }
    }

    /// <summary>
    /// Merges by id and type: adding 2 of an item already held as 3 gives one entry of 5, while a
    /// new item is appended as the passed object.
    /// </summary>
    public void AddTravelItem(ItemData it)
    {
        bool add = true;
        for (int i = 0; i < CurrentInfo.TravelItems.Count; ++i)
        {
            ItemData itm = CurrentInfo.TravelItems[i];
            if (itm.ItemId == it.ItemId && itm.Type == it.Type)
            {
                add = false;
                CurrentInfo.TravelItems[i].Count += it.Count;
                break;
            }
        }
        if (add)
        {
            CurrentInfo.TravelItems.Add(it);
        }
    }

    /// <summary>
    /// Sums count times unit weight from the item database, so 3 items of weight 2 add 6; every
    /// entry must resolve to an Item.
    /// </summary>
    public int GetBagWeight()
    {
        int sum = 0;
        foreach (var item in CurrentInfo.TravelItems)
        {
            Item it = DataBaseManager.GetElement(item.ItemId, Item.ItemTypeToDataType(item.Type), false) as Item;
            sum += item.Count * it.Weight;
        }
        return sum;
    }

    /// <summary>
    /// Returns the saved WeightMax, or 0 when it is absent.
    /// </summary>
    public int GetMaxBagWeight()
    {
        foreach (var param in CurrentInfo.UnitParametrs)
        {
            if (param.Parametrs == UnitParametrs.WeightMax)
            {
                return (int)param.Value;
            }
        }
        return 0;
    }

    public void AddTravelScrap(int val)
    {
        foreach (var param in CurrentInfo.UnitParametrs)
        {
            if (param.Parametrs == UnitParametrs.ScramCurrent)
            {
                param.Value += val;
            }
        }
    }

    /// <summary>
    /// Deducts only from an entry holding at least val: with 7 scrap, asking for 10 returns false
    /// and changes nothing.
    /// </summary>
    public bool RetrieveTravelScrap(int val)
    {
        foreach (var param in CurrentInfo.UnitParametrs)
        {
            if (param.Parametrs == UnitParametrs.ScramCurrent && param.Value >= val)
            {
                param.Value -= val;
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Escape toggles escShown and the menu in every scene except MainMeny and SplashScreen, and
	/// does nothing while menuBlock is set.
	/// </summary>
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (SceneManager.GetActiveScene ().name != "MainMeny") {
				if (SceneManager.GetActiveScene ().name != "SplashScreen" && !menuBlock) {
					escShown = !escShown;
					if (escShown) {
						GameObject[] gs = SceneManager.GetActiveScene ().GetRootGameObjects ();
						foreach (GameObject g in gs) {
							if (g.name == "Canvas") {
								// A new EscapeMenu prefab is created under every root object named
								// Canvas and moved to the last sibling, so it draws above the
								// other children.
								GameObject escapeMenu = Instantiate (Resources.Load ("EscapeMenu", typeof(GameObject))) as GameObject;
								escapeMenu.transform.parent = g.transform;
								RectTransform rTr = escapeMenu.transform as RectTransform;
								rTr.SetAsLastSibling ();
								rTr.localScale = Vector3.one;
								rTr.anchoredPosition = new Vector2 (0, 0);
								rTr.sizeDelta = new Vector2 (3840, 0);
							}
						}
					} else {
						GameObject[] gs = SceneManager.GetActiveScene ().GetRootGameObjects ();
						foreach (GameObject g in gs) {
							if (g.name == "Canvas") {
								// Closing goes through the menu's own OnContinue instead of
								// destroying it here.
								g.GetComponentInChildren<EscapeMenu>().OnContinue();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Takes from the first matching entry that holds enough; taking 5 from 5 removes the entry.
	/// Entries with too few are skipped, and false means nothing changed.
	/// </summary>
	public bool RetrieveTravelItem(ItemData it)
	{
		for (int i = 0; i < CurrentInfo.TravelItems.Count; ++i)
		{
			ItemData itm = CurrentInfo.TravelItems[i];
			if (itm.ItemId == it.ItemId && itm.Type == it.Type && it.Count <= itm.Count)
			{
				CurrentInfo.TravelItems[i].Count -= it.Count;
				if (CurrentInfo.TravelItems[i].Count == 0)
					CurrentInfo.TravelItems.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Refreshes the base state, replaces the stored passive list with just their EffectID values
    /// and writes the slot.
    /// </summary>
    public void SaveBase(List<PassiveEffect> passives)
    {
        CurrentInfo.baseState.GatherBaseState();

        CurrentInfo.PassiveEffects.Clear();
        foreach (var pas in passives)
        {
            CurrentInfo.PassiveEffects.Add(pas.EffectID);
        }
        Save();
    }

	/// <summary>
	/// Names the slot and records it in the list, then snapshots either the lobby base state or the
	/// map player. It also sets which scene loading should return to, writes the slot and stores
	/// its name as last_save_name.
	/// </summary>
	public void SaveGame(bool globalMap = true, string saveName = "")
	{
		//Deleting autosave entry from
		if (saveName == "autosave")
		{
			// Saving as autosave first deletes the old autosave's screenshot file, its data key
			// and its name in the list; the name is then added back below.
			if (PlayerPrefs.HasKey("autosave"))
			{
				string info = PlayerPrefs.GetString(saveName);
				XmlSerializer xmlSer = new XmlSerializer (typeof(PlayerSaveInfo));				
				PlayerSaveInfo autoinfo;
				using (TextReader textReader = new StringReader (info))
				{
					autoinfo = (PlayerSaveInfo)xmlSer.Deserialize (textReader);	
					if (File.Exists(autoinfo.screenshotPath))
					{
						File.Delete(autoinfo.screenshotPath);
					}
				}
				PlayerPrefs.DeleteKey("autosave");
			}

			List<string> saves = GetAllSaves();
			if (saves.Contains("autosave"))
			{
				saves.Remove("autosave");
				XmlSerializer xmlS = new XmlSerializer(typeof(List<string>));
				StringWriter textWr = new StringWriter();
				xmlS.Serialize(textWr, saves);
				PlayerPrefs.SetString("Saves", textWr.ToString());
			}
		}

		// An empty name becomes the current local date and time as text.
		if (string.IsNullOrEmpty (saveName)) {
			saveName = System.DateTime.Now.ToString();
		}
		
		List<string> saveNames = GetAllSaves();
		// A name already in the list is not added again, so saving twice under it lists it once.
		if (!saveNames.Contains(saveName))
			saveNames.Add(saveName);
		XmlSerializer xmlSerN = new XmlSerializer(typeof(List<string>));
		StringWriter textWrN = new StringWriter();
		xmlSerN.Serialize(textWrN, saveNames);
		PlayerPrefs.SetString("Saves", textWrN.ToString());

		CurrentInfo.SaveName = saveName;

		if (SceneManager.GetActiveScene().name == "LobbyScene" || SceneManager.GetActiveScene().name == "LobbySceneMobile")
        {
			CurrentInfo.baseState.GatherBaseState();
			Debug.Log("Collecting lobby state");
		}
		else
		{
			// Outside the lobby, the last save point, parameters and items come from the live map
			// player into fresh lists, with a new ItemData made from each equipment entry.
			CurrentInfo.LastPointId = EventMapController.Instance.LastSavePoint;

			CurrentInfo.UnitParametrs.Clear();
			foreach (var param in EventMapController.Instance.Player.Parametrs.UnitParams)
			{
				CurrentInfo.UnitParametrs.Add(new SaveUnitParametrs() {Parametrs = param.Key, Value = param.Value});
			}

			CurrentInfo.TravelItems.Clear();
			foreach (var itm in EventMapController.Instance.Player.Items.PlayerEquipments)
			{
				CurrentInfo.TravelItems.Add(new ItemData(itm));
			}
		}

		// isFirstRun is cleared, and globalMap decides whether loading returns to the global map
		// or to the lobby.
		CurrentInfo.isFirstRun = false;
		CurrentInfo.toLoad = globalMap ? SceneToLoad.globalMap : SceneToLoad.lobby;
		Save();
		PlayerPrefs.SetString("last_save_name", saveName);
	}

	/// <summary>
	/// Copies the autosave into the slot saveName and adds that name to the list. The copy's
	/// screenshot path points at persistentDataPath/saveName.png and its active node name is set to
	/// saveName, while the autosave entry itself is left as is. Returns false, writing nothing,
	/// when there is no autosave or the target is autosave.
	/// </summary>
	public bool RewriteAutosave(string saveName = "")
	{
		if (!PlayerPrefs.HasKey("autosave") || saveName == "autosave")
		{
			return false;
		}

		PlayerSaveInfo info = new PlayerSaveInfo();
		string xml = PlayerPrefs.GetString("autosave");
		XmlSerializer xmlSer = new XmlSerializer (typeof(PlayerSaveInfo));
		using (TextReader textReader = new StringReader (xml))
		{
			info = (PlayerSaveInfo)xmlSer.Deserialize (textReader);
		}
		
		List<string> saves = GetAllSaves();
		if (!saves.Contains(saveName))
			saves.Add(saveName);
		XmlSerializer xmlS = new XmlSerializer(typeof(List<string>));
		StringWriter textWr = new StringWriter();
		xmlS.Serialize(textWr, saves);

		info.activeNodeName = saveName;
		info.screenshotPath = Application.persistentDataPath + "/" + saveName + ".png";
		PlayerPrefs.SetString("Saves", textWr.ToString());
		info.SaveName = saveName;
		// In lobby scenes the base state is refreshed from the live Clock, as SaveGame gathers it.
		if (SceneManager.GetActiveScene().name == "LobbyScene" || SceneManager.GetActiveScene().name == "LobbySceneMobile") {
            info.baseState.SetMainClock(Clock.Instance);
            info.baseState.GatherBaseState (); 
            info.toLoad = SceneToLoad.lobby;
            info.TravelItems = CurrentInfo.TravelItems;
		} else {
            // Outside the lobby the autosave's stored map state is kept and only the scene to load
            // changes.
            info.toLoad = SceneToLoad.globalMap;
		}

		XmlSerializer xmlSerN = new XmlSerializer(typeof(PlayerSaveInfo));
		StringWriter textWrN = new StringWriter();
		xmlSerN.Serialize(textWrN, info);
		PlayerPrefs.SetString(info.SaveName, textWrN.ToString());
		return true;
	}

	/// <summary>
	/// Refreshes items, parameters and the last save point from the map player and writes the
	/// current slot without touching the save list.
	/// </summary>
	public void SaveMap()
	{
		CurrentInfo.TravelItems = new List<ItemData>(4);
		foreach (var itm in EventMapController.Instance.Player.Items.PlayerEquipments)
		{
			CurrentInfo.TravelItems.Add (new ItemData(itm));
		}

		CurrentInfo.UnitParametrs.Clear();
		foreach (var param in EventMapController.Instance.Player.Parametrs.UnitParams)
		{
			CurrentInfo.UnitParametrs.Add (new SaveUnitParametrs() {Parametrs = param.Key, Value = param.Value});
		}
        CurrentInfo.LastPointId = EventMapController.Instance.LastSavePoint;
		Save ();
	}

	/// <summary>
	/// Returns an empty list when no Saves key exists yet.
	/// </summary>
	public List<string> GetAllSaves()
	{
		List<string> saveNames = new List<string>();
		if (PlayerPrefs.HasKey("Saves"))
		{
			string saves = PlayerPrefs.GetString("Saves");
			XmlSerializer x = new XmlSerializer(typeof(List<string>));
			using (TextReader textReader = new StringReader (saves))
			{
				saveNames = (List<string>)x.Deserialize(textReader);
			}
		}
		return saveNames;
	}

	/// <summary>
	/// Replaces CurrentInfo with the default player from the global settings and loads LoadingScene
	/// towards the global map; nothing is written to PlayerPrefs here.
	/// </summary>
	public void OnStartNewGame() {
		Debug.Log ("Welcome in StarStory game!");
		GlobalGameSettings gameSettings = GlobalGameSettings.Load ();
		CurrentInfo = gameSettings.Player;
		Instance.CurrentInfo.isFirstRun = true;
		SceneController.Instance.sceneToLoad = SceneToLoad.globalMap;
		escShown = false;
		SceneManager.LoadScene ("LoadingScene");
	}

	/// <summary>
	/// Overwrites the entry keyed by CurrentInfo.SaveName with the whole record; the Saves list is
	/// not updated.
	/// </summary>
	public void Save ()
	{
		XmlSerializer xmlS = new XmlSerializer(typeof(PlayerSaveInfo));
		StringWriter textWr = new StringWriter();
		xmlS.Serialize(textWr, CurrentInfo);
		PlayerPrefs.SetString (CurrentInfo.SaveName, textWr.ToString());
	}
    
    private void InitAutosaveLoad() {
        if (PlayerPrefs.HasKey("autosave"))
        {
            string info = PlayerPrefs.GetString("autosave");
            XmlSerializer xmlSer = new XmlSerializer (typeof(PlayerSaveInfo));
            using (TextReader textReader = new StringReader (info))
            {
                CurrentInfo = (PlayerSaveInfo)xmlSer.Deserialize (textReader);
            }
            Debug.Log("Game loaded. eHall enabled: " + CurrentInfo.enableEndingHall);
        }
    }

	/// <summary>
	/// An existing key loads that slot and jumps to its stored scene. An unknown key starts a new
	/// game under that name, records the name in the list and stores the new game under it.
	/// </summary>
	public void Load (string saveName)
	{
		// Reset so that the next Escape opens the menu again.
		escShown = false;
		if (PlayerPrefs.HasKey (saveName))
		{
			string info = PlayerPrefs.GetString (saveName);
			XmlSerializer xmlSer = new XmlSerializer (typeof(PlayerSaveInfo));
			using (TextReader textReader = new StringReader (info))
			{
				CurrentInfo = (PlayerSaveInfo)xmlSer.Deserialize (textReader);
			}
            SceneController.Instance.sceneToLoad = CurrentInfo.toLoad;
            SceneManager.LoadScene ("LoadingScene");
		}
		else
		{
			List<string> saveNames = GetAllSaves();
			saveNames.Add(saveName);
			XmlSerializer xmlS = new XmlSerializer(typeof(List<string>));
			StringWriter textWr = new StringWriter();
			xmlS.Serialize(textWr, saveNames);
			PlayerPrefs.SetString("Saves", textWr.ToString());
			
			// The new game uses the default player from the global settings and is written
			// straight away under saveName.
			GlobalGameSettings gameSettings = GlobalGameSettings.Load ();
			CurrentInfo = gameSettings.Player;
			CurrentInfo.SaveName = saveName;
			Instance.CurrentInfo.isFirstRun = true;
			Save ();
			SceneController.Instance.sceneToLoad = SceneToLoad.globalMap;
			SceneManager.LoadScene ("LoadingScene");
		}
	}

	/// <summary>
	/// List.Remove drops only the first matching name; the data key is deleted when present.
	/// </summary>
	public void RemoveSave(string key)
	{
		List<string> saveNames = GetAllSaves();
		saveNames.Remove(key);
		XmlSerializer xmlS = new XmlSerializer(typeof(List<string>));
		StringWriter textWr = new StringWriter();
		xmlS.Serialize(textWr, saveNames);
		PlayerPrefs.SetString("Saves", textWr.ToString());
		if (PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.DeleteKey(key);
		}
	}
}
