/*
 * Runs the lobby base's module loop. Start fills a list with six modules and either restores the
 * saved base state or calls each module's DefaultInit. It then passes pending saved cases to the
 * case opener and switches all modules on. Update ticks all six modules once per tick interval
 * while the generator reports on and the clock is not paused, and it flips every module's state
 * when the generator state changes. DelayedTick replays elapsed ticks for the scrap pile and droid
 * bay only, as many times as the generator says it ran.
 */
using UnityEngine;
using System.Collections.Generic;

public class Clock : MonoBehaviour
{
	public Generator generator;
	public ScrapPile scrapPile;
	public Inventory inventory;
	public DroidBay droidBay;
	public DroidCraft droidCraft;
	public ParamHolder paramHolder;
	public Workbrench workbrench;
	public GreetinPanel greeter;
	public CaseOpener caseOpener;
	public LobbyTutorial tutorial;
	public tooltipcontroller tooltipController;

	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened Clock.
	/// </summary>
	public static Clock Instance { get; set; }

	/// <summary>
	/// Tracks the state last pushed to the modules, so Enable/DisableAllModules run only when the
	/// generator state flips, not on every tick.
	/// </summary>
	private bool generatorOn = false;
	private bool paused = false;
	private float timer = 0.0f;
	public float tickTime = 1.0f;
	/// <summary>
	/// The modules that are switched on and off together. The list is empty until Start fills it,
	/// and inventory is neither listed here nor ticked.
	/// </summary>
	private List<ModuleBase> moduleList = new List<ModuleBase>();

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		if (StarStoryAnalytics.Instance != null)
		{
			StarStoryAnalytics.Instance.SendEnterLobby();
		}

		moduleList.Add(generator);
		moduleList.Add(scrapPile);
		moduleList.Add(droidBay);
		moduleList.Add(droidCraft);
		moduleList.Add(paramHolder);
		moduleList.Add(workbrench);

		// Registers this clock with the saved base state before that state is checked or restored.
		SaveController.Instance.CurrentInfo.baseState.SetMainClock(this);
		if (!SaveController.Instance.CurrentInfo.baseState.IsEmpty())
		{
			SaveController.Instance.CurrentInfo.baseState.RestoreBaseState();
		}
		else
		{
			generator.DefaultInit();
			scrapPile.DefaultInit();
			droidBay.DefaultInit();
			droidCraft.DefaultInit();
			paramHolder.DefaultInit();
			workbrench.DefaultInit();
		}
		greeter.SetupGreetingWindow();

		// Pending case IDs move into the case opener, and the saved list is cleared so a later
		// Start does not add them again.
		foreach (int caseId in SaveController.Instance.CurrentInfo.cases)
		{
			caseOpener.AddCase(caseId);
		}
		SaveController.Instance.CurrentInfo.cases.Clear();

		// Sets generatorOn to true, so if the generator is off, the first firing tick in Update
		// calls DisableAllModules.
		EnableAllModules();
	}

	/// <summary>
	/// The generator decides how many of the requested ticks actually ran. For example, with ticks
	/// = 10 and a return of 4, the scrap pile and droid bay each tick 4 times, and the other
	/// modules are not ticked. The mining timer is reset to 0 afterwards.
	/// </summary>
	public void DelayedTick(int ticks)
	{
		int tasksCount = generator.DelayedTick(ticks);
		Debug.Log("GENERATOR WORKED FOR " + tasksCount + " TICKS");
		for (int i = 0; i < tasksCount; i++)
		{
			scrapPile.Tick();
			droidBay.Tick();
		}
		SaveController.Instance.SetMiningTimer(0);
	}

	public void Pause()
	{
		paused = true;
	}

	public void UnPause()
	{
		paused = false;
	}

	// Update is called once per frame
	void Update()
	{
		// Ticks fire roughly once per tickTime; the leftover time is dropped on reset, so each tick
		// takes slightly more than tickTime.
		if (timer > tickTime)
		{
			timer = 0.0f;
			// This check runs even while paused, so pausing stops module ticks but not the
			// enabling and disabling of modules.
			if (generator.GeneratorState()) 
			{
				if (!generatorOn)
				{
					EnableAllModules();
				}
				if (!paused)
				{
					generator.Tick();
					scrapPile.Tick();
					droidBay.Tick();
					droidCraft.Tick();
					paramHolder.Tick();
					workbrench.Tick();
				}
			}
			else
			{
				if (generatorOn)
				{
					DisableAllModules();
				}
			}
		}
		else
		{
			// The frame that fires a tick adds no deltaTime, so that frame's time is lost as well.
			timer += Time.deltaTime; 
		}
	}

	/// <summary>
	/// Routes the improvement's Delta to the module that owns the matching maximum. Any other
	/// improvement type is ignored.
	/// </summary>
	public void AddBaseImprovement(BaseImprovement imp)
	{
		switch (imp.Type)
		{
			case BaseImprovementType.MaxKnowledge:
				paramHolder.IncreaseKnowledgeMax(imp.Delta);
				break;
			case BaseImprovementType.MaxScrap:
				scrapPile.IncreaseScrapMax(imp.Delta);
				break;
			case BaseImprovementType.MaxWorkersCount:
				droidBay.IncreaseWorkersMaximum(imp.Delta);
				break;
		}
	}

	private void DisableAllModules()
	{
		generatorOn = false;
		foreach (ModuleBase module in moduleList)
		{
			module.SetModuleState(false);
		}
	}

	private void EnableAllModules()
	{
		generatorOn = true;
		foreach (ModuleBase module in moduleList)
		{
			module.SetModuleState(true);
		}
	}
}
