/*
 * Holds a serializable snapshot of the base and moves it to and from the live modules reached
 * through a Clock. SetMainClock must be called before GatherBaseState or RestoreBaseState, since
 * both reach every module through that reference. GatherBaseState fills the fields from the
 * knowledge holder, generator, inventory, scrap pile, workbench, droid craft, droid bay, tutorial
 * and case opener. RestoreBaseState pushes them back, rebuilding stored IDs into objects through
 * DataBaseManager, and finishes by replaying elapsed time.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BaseSaveRestore
{
    /// <summary>
    /// Passed to mainClock.DelayedTick at the end of RestoreBaseState; nothing in this class
    /// assigns it.
    /// </summary>
    public int secondsMined;
    public int knowledgeCurrent;
    public int knowledgeMax;
    public List<int> passiveEffects;

    public int generatorCharge;
    public int generatorCounter;

    public List<ItemData> inventory = new List<ItemData>();

    public int scrapCurrent;
    public int scrapMax;
    /// <summary>
    /// Gears and passive effects are stored as database IDs and rebuilt from the database on
    /// restore.
    /// </summary>
    public List<int> gearList;
    public int activeGear;
    public int pileTimer;
    public bool isPileActive;

    public List<ReciepeData> workbrench = new List<ReciepeData>();

    public List<int> droidReciepeList = new List<int>();

    public int droidWorkerFree;
    public int droidWorkerTotal;
    public int droidWorkerMax;
    public List<ProgramData> programList = new List<ProgramData>();
    public bool bayState;

    public List<int> baseCases = new List<int>();

    public List<bool> lobbyTutorialState = new List<bool>();

    /// <summary>
    /// Starts true and becomes false only in GatherBaseState, so IsEmpty tells whether a snapshot
    /// has ever been gathered into this object.
    /// </summary>
    public bool isEmpty = true;

    private Clock mainClock;

    /// <summary>
    /// Every list is recreated so a new instance has no null lists, including gearList and
    /// passiveEffects, which have no field initializer.
    /// </summary>
    public BaseSaveRestore()
    {
        inventory = new List<ItemData>();
        workbrench = new List<ReciepeData>();
        droidReciepeList = new List<int>();
        programList = new List<ProgramData>();
        gearList = new List<int>();
        passiveEffects = new List<int>();
    }
    public bool IsEmpty()
    {
        return isEmpty;
    }
    void Start()
    {

    }
    public void SetMainClock(Clock clk)
    {
        mainClock = clk;
    }
    public void GatherBaseState()
    {
        // Lists are cleared first; most are then replaced by what the module getters return, while
        // baseCases is refilled item by item.
        inventory.Clear();
        workbrench.Clear();
        droidReciepeList.Clear();
        programList.Clear();
        gearList.Clear();
        passiveEffects.Clear();
        baseCases.Clear();
        lobbyTutorialState.Clear();

        isEmpty = false;

        knowledgeCurrent = mainClock.paramHolder.GetCurrentKnowledge();
        knowledgeMax = mainClock.paramHolder.GetMaxKnowledge();
        passiveEffects = mainClock.paramHolder.GetPassiveEffectsID();

        generatorCharge = mainClock.generator.GetChargeLevel();
        generatorCounter = mainClock.generator.GetTicksCounter();

        inventory=mainClock.inventory.GetItemList();

        scrapCurrent = mainClock.scrapPile.GetScrapCount();
        scrapMax = mainClock.scrapPile.GetScrapMax();
        gearList = mainClock.scrapPile.GetGearList();
        activeGear = mainClock.scrapPile.GetActiveGear();
        isPileActive = mainClock.scrapPile.GetUserSwitch();
        pileTimer = mainClock.scrapPile.GetProductionTimer();
        workbrench = mainClock.workbrench.GetReciepeList();
        droidReciepeList = mainClock.droidCraft.GetDroidReciepeList();

        droidWorkerFree = mainClock.droidBay.GetDroidCurrentCount();
        droidWorkerTotal = mainClock.droidBay.GetDroidTotalCount();
        droidWorkerMax = mainClock.droidBay.GetDroidMaxCount();
        programList = mainClock.droidBay.GetProgramList();
        bayState = mainClock.droidBay.GetModuleState();

        lobbyTutorialState = mainClock.tutorial.SaveTutorialState();

        // Only case IDs are kept, and RestoreBaseState re-adds them one by one through AddCase.
        foreach (Case c in mainClock.caseOpener.caseList)
        {
            baseCases.Add(c.caseID);
        }
    }
    public void RestoreBaseState()
    {
        mainClock.paramHolder.SetCurrentKnowledge(knowledgeCurrent);
        mainClock.paramHolder.SetMaxKnowledge(knowledgeMax);
        mainClock.paramHolder.ClearPassiveEffects();
        // Passive effects are cleared and re-added from their IDs, so the restored list matches
        // the snapshot instead of merging with what was there.
        foreach (int passiveEfID in passiveEffects)
        {
            PassiveEffect eff = DataBaseManager.GetElement(passiveEfID, DataType.PassiveEffect, false) as PassiveEffect;
            mainClock.paramHolder.AddPassiveEffect(eff);
        }

        mainClock.generator.SetTicksCounter(generatorCounter);
        mainClock.generator.SetChargeLevel(generatorCharge);

        mainClock.scrapPile.SetScrapCount(scrapCurrent);
        mainClock.scrapPile.SetScrapMax(scrapMax);
        mainClock.scrapPile.ClearGearList();
        // The active gear is stored as an ID and chosen while gears are re-added, by matching each
        // GearID; if no stored gear matches, SetActiveGear is not called.
        foreach (int gearID in gearList)
        {
            Gear gear = DataBaseManager.GetElement(gearID, DataType.Gear, false) as Gear;
            mainClock.scrapPile.AddGear(gear);
            if (gear.GearID == activeGear)
            {
                mainClock.scrapPile.SetActiveGear(gear);
            }
        }
        mainClock.scrapPile.SetCraftActive(isPileActive);
        mainClock.scrapPile.SetProductionTimer(pileTimer);

        mainClock.workbrench.ClearReciepeList();
        foreach (ReciepeData reciepeData in workbrench)
        {
            Reciepe reciepe = DataBaseManager.GetElement(reciepeData.reciepeID, DataType.Reciepe, false) as Reciepe;
            mainClock.workbrench.AddReciepe(reciepe, reciepeData.state);
        }
        // SetupMenu runs once, after every recipe has been added with its saved state.
        mainClock.workbrench.SetupMenu();

        mainClock.droidCraft.ClearDroidReciepes();
        foreach (int reciepeID in droidReciepeList)
        {
            Reciepe reciepe = DataBaseManager.GetElement(reciepeID, DataType.Reciepe, false) as Reciepe;
            mainClock.droidCraft.AddReciepe(reciepe);
        }

        mainClock.droidBay.ClearProgramList();
        mainClock.droidBay.SetDroidCurrentCount(droidWorkerTotal);
        mainClock.droidBay.SetDroidTotalCount(droidWorkerTotal);
        mainClock.droidBay.SetDroidMaxCount(droidWorkerMax);
        // Each program is added before its droids are assigned to it by program ID.
        foreach (ProgramData program in programList)
        {
            Program workingProgram = DataBaseManager.GetElement(program.programID, DataType.Program, false) as Program;
            mainClock.droidBay.AddProgram(workingProgram);
            mainClock.droidBay.AddDroids(program.programID, program.droidCount);
        }
        mainClock.droidBay.SetModuleState(bayState);

        foreach(ItemData item in inventory)
        {
            // Equipment gets its stored charge level as current uses before being added; items
            // that are neither Equipment nor Resource are skipped.
            if (item.Type == Item.ItemType.Equipment)
            {
                Equipment equipment = DataBaseManager.GetElement(item.ItemId, DataType.Equipment, false) as Equipment;
                equipment.SetCurrentUses(item.chargeLevel);
                mainClock.inventory.AddItems(equipment, item.Count);
            }else if (item.Type == Item.ItemType.Resource)
            {
                Resource resource = DataBaseManager.GetElement(item.ItemId, DataType.Resources, false) as Resource;
                mainClock.inventory.AddItems(resource, item.Count);
            }
        }

        foreach (int caseID in baseCases)
        {
            mainClock.caseOpener.AddCase(caseID);
        }

        mainClock.tutorial.RestoreTutorialState(lobbyTutorialState);

        // Elapsed time is replayed last, after every module has its restored state.
        mainClock.DelayedTick(secondsMined);

    }
}
