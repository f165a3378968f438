using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Whole save file state: map progress, base state, items, interface flags and achievement data.
/// </summary>
[System.Serializable]
public class PlayerSaveInfo
{
    //Uses only when continue button pressed
    public bool isNodeStart;
    //Was this save maded from base or from node?
    public bool fromBase;
    //Name of the save
    public string SaveName;
    //Name of the active node from global map
    public string activeNodeName;
    //Path to the screenshot.
    public string screenshotPath;
    //What will be opened
    public SceneToLoad toLoad = SceneToLoad.globalMap;
    public BaseSaveRestore baseState;
    //Last opened point on global map
    public int LastPointId = 0;
    //True if run at main menu first time
    public bool isFirstRun = true;
    //True if player in the moment of travel with another player
    public bool isNewLine = false;
    public bool enableEndingHall;
    public string parallaxPrefab;
    public ParallaxSavedState parallaxState;
    public List<SaveUnitParametrs> UnitParametrs;
    public List<ItemData> TravelItems;
    public List<int> cases;
    public List<int> interactiveObjects;
    public List<GlobalMapNodeSave> MapNodes;
    public List<InterfaceState> ifaceStates;
    public List<int> PassiveEffects;
    public List<int> uniqueResourcesGathered;
    public bool baseAlreadyFound = false;
    public bool vasFist = false;
    public AchievementStats achievementStats;

    /// <summary>
    /// -1 means no ending has been opened yet.
    /// </summary>
    public int lastOpenedEndingID = -1;

    /// <summary>
    /// All lists are created here so a new save never holds null collections.
    /// </summary>
    public PlayerSaveInfo()
    {
        SaveName = string.Empty;
        baseState = new BaseSaveRestore();
        LastPointId = 0;
        isFirstRun = true;
        vasFist = false;
        baseAlreadyFound = false;
        UnitParametrs = new List<SaveUnitParametrs>(4);
        TravelItems = new List<ItemData>(4);
        MapNodes = new List<GlobalMapNodeSave>(4);
        PassiveEffects = new List<int>(4);
        cases = new List<int>();
        interactiveObjects = new List<int>();
        achievementStats = new AchievementStats();
        ifaceStates = new List<InterfaceState>();
        uniqueResourcesGathered = new List<int>();
    }

    /// <summary>
    /// Copies references, not contents: the lists, baseState and achievementStats are shared with
    /// the source, so changing one save changes both.
    /// </summary>
    public PlayerSaveInfo(PlayerSaveInfo info)
    {
        isFirstRun = info.isFirstRun;
        LastPointId = info.LastPointId;
        SaveName = info.SaveName;
        UnitParametrs = info.UnitParametrs;
        parallaxPrefab = info.parallaxPrefab;
        TravelItems = info.TravelItems;
        UnitParametrs = info.UnitParametrs;
        PassiveEffects = info.PassiveEffects;
        baseAlreadyFound = info.baseAlreadyFound;
        achievementStats = info.achievementStats;
        uniqueResourcesGathered = info.uniqueResourcesGathered;
        enableEndingHall = info.enableEndingHall;
        ifaceStates = info.ifaceStates;
        MapNodes = info.MapNodes;
        cases = info.cases;
        interactiveObjects = info.interactiveObjects;
        baseState = info.baseState;
    }

    /// <summary>
    /// Resets to the default layout: every element is shown except the background blocker.
    /// </summary>
    public void FillIfaceStates()
    {
        ifaceStates.Clear();
        ifaceStates.Add(new InterfaceState(InterfaceType.backgroundBlocker, false));
        ifaceStates.Add(new InterfaceState(InterfaceType.battleEquip, true));
        ifaceStates.Add(new InterfaceState(InterfaceType.charStats, true));
        ifaceStates.Add(new InterfaceState(InterfaceType.dialog, true));
        ifaceStates.Add(new InterfaceState(InterfaceType.enemyBar, true));
        ifaceStates.Add(new InterfaceState(InterfaceType.homeButton, true));
        ifaceStates.Add(new InterfaceState(InterfaceType.inventory, true));
        ifaceStates.Add(new InterfaceState(InterfaceType.playerBar, true));
        ifaceStates.Add(new InterfaceState(InterfaceType.resInventory, true));
    }
}
