/*
 * Runs a droid bay module. A pool of worker droids, counted as free, total and maximum, is
 * assigned to production programs. Each Tick advances a counter while any droid works, and every
 * gainTime ticks GainResources pays out every program that has droids and whose cost the inventory
 * covers. Programs arrive through AddProgram, which takes a free slot from DroidBayInterface.
 * selectedProgram decides which program AddDroid and RemoveDroid act on. Crafting a worker spends
 * _workerCost from the clock's inventory and raises both the free and total counts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DroidBay : ModuleBase
{
    public Text workersFreeText;
    public StatusLine messageLine;
    public GameObject costPrefab;
    public GameObject craftWindow;
    public Transform costHolder;
    public DroidBayInterface iface;
    public DroidBayAnimator animator;
    
    /// <summary>
    /// Program slots in the order they were added; ConvertResourses takes an index into this list.
    /// </summary>
    List<ProgramItem> _programs = new List<ProgramItem>();
    public Image GainProgress;
    public int gainTime = 1;
    public int startWorkersCurrent;
    public int startWorkersMax;
    public int defaultProgramID = 5;
    public GameObject spineObject;
    public GameObject droidButton;
    /// <summary>
    /// The resource set spent per crafted worker; Start also builds one cost row per entry.
    /// </summary>
    public List<ReciepePrice> _workerCost = new List<ReciepePrice>();

    List<CostItem> _costItems = new List<CostItem>();
    /// <summary>
    /// Counts Ticks since the last payout; GainResources resets it together with sliderTimer and
    /// the progress fill.
    /// </summary>
    int productionTimer;
    float sliderTimer;
    bool productionActive;
    public Clock mainClock;

    ProgramItem selectedProgram;
    public Button craftButton;

    int workersFree;
    int workersTotal;
    int workersMax;
    float lackDiodTimer;
    public ResourcePopup droidPopup;
    bool hasPrograms;

    bool animationState; //false - idle, true - production 

    public void DefaultInit()
    {
        GainProgress.fillAmount = 0;
        // Free and total start equal, so a freshly set-up bay has no droids assigned.
        workersFree = workersTotal = startWorkersCurrent;
        workersMax = startWorkersMax;
        OnWorkersChange();
    }

    public void OnProgramClick(ProgramItem it)
    {
        selectedProgram = it;
    }

    public void SetSelectedProgram(int idx)
    {
        // A manual conversion runs the program at index idx once, whether or not droids are
        // assigned to it.
        ConvertResourses(idx);
    }

    public void OnCenterClick()
    {

    }

    void Start()
    {
        foreach(var it in _workerCost)
        {
            Resource res = DataBaseManager.GetElement(it.ResourceId, DataType.Resources) as Resource;
            GameObject obj = Instantiate(costPrefab);
            // Assigning parent keeps the world transform, so the scale is reset to one right
            // after.
            obj.transform.parent = costHolder.transform;
            obj.transform.localScale = Vector3.one;
            CostItem costIt = obj.GetComponent<CostItem>();
            costIt.SetupNewItem(it);
            _costItems.Add(costIt);
        }
    }

    public List<ProgramData> GetProgramList()
    {
        List<ProgramData> programList = new List<ProgramData>();
        foreach(var it in _programs)
        {
            programList.Add(new ProgramData(it.program.ProgramId, it.droidCount));
        }

        return programList;
    }

    public int GetDroidCurrentCount()
    {
        return workersFree;
    }

    public void SetDroidCurrentCount(int value)
    {
        workersFree = value;
        OnWorkersChange();
    }

    public int GetDroidMaxCount()
    {
        return workersMax;
    }

    public void SetDroidMaxCount(int value)
    {
        workersMax = value;
        OnWorkersChange();
    }

    public int GetDroidTotalCount()
    {
        return workersTotal;
    }

    public void SetDroidTotalCount(int value)
    {
        workersTotal = value;
        OnWorkersChange();
    }

    public void ClearProgramList()
    {
        foreach(var it in _programs)
        {
            // Each program's droids go back to the free pool before its item is destroyed;
            // selectedProgram is cleared because it pointed into this list.
            workersFree += it.droidCount;
            Destroy(it.gameObject);
        }
        _programs.Clear();
        selectedProgram = null;
        OnWorkersChange();
    }

    void OnWorkersChange()
    {
        // Only the free count is displayed, so changes to the total or maximum refresh the same
        // text.
        workersFreeText.text = workersFree.ToString();
    }

    public void AddProgram(Program pr)
    {
        // Only the first program added reveals the spine object and enables the droid button.
        if(!hasPrograms)
        {
            hasPrograms = true;
            spineObject.SetActive(true);
            droidButton.GetComponent<Image>().enabled = true;
            droidButton.GetComponent<Button>().interactable = true;
        }
        ProgramItem item = iface.AddProgram(pr);
        _programs.Add(item);
        // The first program becomes the selection, so AddDroid has a target.
        if(_programs.Count == 1)
        {
            selectedProgram = item;
        }
    }

    public void AddDroids(int progID, int count)
    {
        foreach(var prog in _programs)
        {
            if(prog.program.ProgramId == progID)
            {
                // Every program with a matching id is selected in turn and gets count droids; once
                // the free pool is empty, each further call only posts a message.
                selectedProgram = prog;
                for(int i = 0; i < count; i++)
                    AddDroid();
            }
        }
    }

    public void AddDroid()
    {
        if(workersFree > 0)
        {
            workersFree--;
            selectedProgram.AddDroid();
            OnWorkersChange();
            // The first assignment starts production, so Tick begins counting toward a payout.
            if(!productionActive)
            {
                productionActive = true;
            }
        }
        else
        {
            messageLine.NewMessage("No free droids left");
        }
    }

    public void RemoveDroid()
    {
        if(selectedProgram.GetDroidCount() > 0)
        {
            workersFree++;
            selectedProgram.RemoveDroid();
            OnWorkersChange();
            // Production stops only when every droid is free again; e.g. with a total of 3,
            // production stops once free is back at 3.
            if(workersFree == workersTotal)
            {
                productionActive = false;
            }
        }
        else
        {
            messageLine.NewMessage("More droids running this program");
        }
    }

    public void CraftWorkerDroid()
    {
        // A total at or above the maximum, e.g. after loading a lower maximum, stops the craft.
        if(workersTotal < workersMax)
        {
            if(mainClock.inventory.CheckResources(_workerCost))
            {
                mainClock.inventory.RemoveResourceSet(_workerCost);
                workersFree++;
                workersTotal++;
                OnWorkersChange();
            }
            else
                messageLine.NewMessage("Not enough resources for worker droid craft!");
        }
        else
            messageLine.NewMessage("Droid count has reached maximum.");
    }

    public void IncreaseWorkersMaximum(int value)
    {
        workersMax += value;
        OnWorkersChange();
    }

    void Update()
    {

    }

    public void UpdateDroidCost()
    {
        // At or above the maximum the button is disabled. Otherwise each cost row is marked on its
        // own, and the button is enabled only if every row is in stock; e.g. two rows with one
        // short give false. With no cost rows the button keeps its current state.
        if(workersTotal >= workersMax)
        {
            craftButton.interactable = false;
        }
        else if(_costItems.Count > 0)
        {
            bool state = true;
            foreach(var it in _costItems)
            {
                bool itemState = mainClock.inventory.CheckItem(it.resource.External_id, it.resource.Type, it.cnt);
                it.SetState(itemState);
                state &= itemState;
            }
            craftButton.interactable = state;
        }
    }

    public void ConvertResourses(int progIdx)
    {
        // Spends the program's cost once and adds OutputCount of its output resource, then reports
        // it, shows a popup and plays the production animation.
        if(mainClock.inventory.CheckResources(_programs[progIdx].program.GetResourceCost()))
        {
            mainClock.inventory.RemoveResourceSet(_programs[progIdx].program.GetResourceCost());
            Resource newResource = DataBaseManager.GetElement(_programs[progIdx].program.OutResourceID, DataType.Resources) as Resource;
            mainClock.inventory.AddItems(newResource, _programs[progIdx].program.OutputCount);
            // Analytics are sent only while the singleton exists.
            if(StarStoryAnalytics.Instance != null)
                StarStoryAnalytics.Instance.SendCraftDroid(newResource.GetName(), _programs[progIdx].program.OutputCount);
            droidPopup.PushMessage(newResource, _programs[progIdx].program.OutputCount);
            droidPopup.ShowMessages();

            animator.TriggerProductionAnimation();
        }
    }

    public void GainResources()
    {
        foreach (var pr in _programs)
        {
            // Programs without droids, or whose cost is not in stock, are skipped. The cost is
            // removed once per program, while the output scales with droids; e.g. OutputCount 2
            // with 3 droids gives 6.
            if (pr.GetDroidCount() > 0 && mainClock.inventory.CheckResources(pr.program.GetResourceCost()))
            {
                mainClock.inventory.RemoveResourceSet(pr.program.GetResourceCost());
                Resource newResource = DataBaseManager.GetElement(pr.program.OutResourceID, DataType.Resources) as Resource;
                mainClock.inventory.AddItems(newResource, pr.program.OutputCount * pr.GetDroidCount());
                if(StarStoryAnalytics.Instance != null)
                    StarStoryAnalytics.Instance.SendCraftDroid(newResource.GetName(), pr.program.OutputCount * pr.GetDroidCount());
                droidPopup.PushMessage(newResource, pr.program.OutputCount * pr.GetDroidCount());
            }

        }
        // Popups are shown once for all programs, and the counters and fill reset even when no
        // program paid out.
        droidPopup.ShowMessages();
        productionTimer = 0;
        sliderTimer = 0;
        GainProgress.fillAmount = 0;
    }

    public List<ProgramItem> GetProgramItemList()
    {
        return _programs;
    }

    /// <summary>
    /// While droids work, the payout comes every gainTime ticks.
    /// </summary>
    public override void Tick()
    {
        // Because && short-circuits, productionTimer increments only while production is active,
        // so the count pauses while no droids work; with gainTime 1, every Tick pays out.
        if(productionActive && ++productionTimer >= gainTime)
            GainResources();
    }

}
