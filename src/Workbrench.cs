/*
 * Runs a crafting screen that turns the database's recipes into selectable items and lets the
 * player spend inventory resources and knowledge points on them. Generator-held recipes are bound
 * to pre-placed technology tree nodes, while Workbench-held recipes get new items that are
 * filtered by category into a sliding window of up to eight pie menu entries. Selecting a recipe
 * rebuilds the detail window's cost rows and effect lines, and each Tick re-checks the cost rows
 * against the inventory to enable or disable the craft button. Crafting grants the item, or for
 * technology types marks the recipe crafted, re-evaluates every recipe's unlock state and rebuilds
 * the category menu. DefaultInit must run before filtering, selecting or toggling locked recipes,
 * because it creates recList and craftedReciepes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Workbrench : ModuleBase
{
	[SerializeField] public GameObject ContentHolder;
	[SerializeField] public AudioClip craftItemSound;
	[SerializeField] public AudioClip craftTechSound;
	[SerializeField] public GameObject prefabObject;
	/// <summary>
	/// Cost rows for the selected recipe, parented under costHolder; UpdateCost and
	/// ClearActiveReciepe destroy and rebuild them.
	/// </summary>
	private List<CostItem> costList = new List<CostItem>();
	private AudioSource aSource;
	public GameObject noResText;
	public GameObject costHolder;
	public GameObject costPrefab;
	public GameObject specCostPrefab;
	public Button craftButton;
	public Clock mainClock;

	public StatusLine messageLine;
	public GameObject spineObject;
	public GameObject wbButton;

	//window
	public GameObject craftWindowRoot;
	public Text craftWindowName;
	public Text craftWindowDescr;
	public Image itemIcon;
	public GameObject craftEffectLine;
	public GameObject craftCostLine;
	public GameObject craftTextLine;
	public Transform craftEffectHolder;
	public Transform FirstLine;
	public Transform LastLine;

	/// <summary>
	/// Pre-placed nodes that AddReciepe binds to Generator-held recipes by reciepeID; Update scales
	/// them during the opening animation.
	/// </summary>
	public List<ReciepeItem> technologyTree = new List<ReciepeItem>();

	public Toggle showLocked;
	[HideInInspector] public bool showLockedReciepes;

	/// <summary>
	/// Every recipe item, both bound tree nodes and instantiated workbench items, in the order
	/// AddReciepe added them.
	/// </summary>
	[HideInInspector] public List<ReciepeItem> recList;
	/// <summary>
	/// Detail lines created by SelectReciepe and destroyed at the start of the next selection.
	/// </summary>
	private List<GameObject> craftEffectLines = new List<GameObject>();
	/// <summary>
	/// The selected recipe; null means nothing is selected, and RefreshCost then leaves the button
	/// untouched.
	/// </summary>
	private ReciepeItem activeRec;
	/// <summary>
	/// Recipe IDs counted as crafted, passed to UpdateUnlockedState; DefaultInit and
	/// ClearReciepeList replace it with an empty list.
	/// </summary>
	private List<int> craftedReciepes;
	/// <summary>
	/// The last filter given to ApplyFilter; ShowLocked re-applies it after the toggle changes.
	/// </summary>
	private FilterState types;
	public WorkbrenchMenu menu;

	/// <summary>
	/// Recipes passing the current filter; startPieIndex and endPieIndex mark the inclusive,
	/// wrapping range of it shown in the pie menu.
	/// </summary>
	private List<PieMenuElement> activeReciepes;
	private int startPieIndex;
	private int endPieIndex;
	public CanvasGroup technologyRoot;
	/// <summary>
	/// Category flags read by SetupCategoryMenu; this code sets them only to true and never clears
	/// them.
	/// </summary>
	private bool hasWeapon;
	private bool hasNades;
	private bool hasHeal;
	private bool hasGadgets;
	public ResourcePopup brenchPopup;
	/// <summary>
	/// Shared by both animation phases and reset to zero when each phase ends.
	/// </summary>
	private float techOpenTimer;
	private bool isOpeningTech = false;
	private bool isPopping = false;
	public Image techTreeBackgrounds;
	private bool showTechTree;
	/// <summary>
	/// True while a slide animation is running, so repeated slide presses are ignored until
	/// SlideDelay clears it.
	/// </summary>
	private bool slideBlock = false;

	private void Start()
	{
		aSource = GetComponent<AudioSource>();
		showLocked.isOn = false;
		showLockedReciepes = false;

		activeReciepes = new List<PieMenuElement>();
		showLocked.onValueChanged.AddListener(ShowLocked);
	}


	/// <summary>
	/// Plays a two-phase opening: 0.3 s filling the background image, then 0.3 s scaling the tree
	/// nodes from 0 to 1. For example, techOpenTimer at 0.15 s gives fillAmount 0.5. When the first
	/// phase ends it sets isPopping, so the second block starts in that same frame.
	/// </summary>
	private void Update()
	{
		if (isOpeningTech)
		{
			techOpenTimer += Time.deltaTime;
			if (techOpenTimer > 0.3f)
			{
				isOpeningTech = false;
				isPopping = true;
				techOpenTimer = 0f;
				techTreeBackgrounds.fillAmount = 1;
			}
			else
			{
				techTreeBackgrounds.fillAmount = Mathf.Lerp(0, 1f, techOpenTimer / 0.3f);
			}
		}

		if (isPopping)
		{
			techOpenTimer += Time.deltaTime;
			if (techOpenTimer < 0.3f)
			{
				float scale = Mathf.Lerp(0, 1f, techOpenTimer / 0.3f);
				foreach (var node in technologyTree)
				{
					node.transform.localScale = new Vector3(scale, scale, 1);
				}
			}
			else
			{
				isPopping = false;
				techOpenTimer = 0f;
				foreach (var node in technologyTree)
				{
					node.transform.localScale = new Vector3(1, 1, 1);
				}
			}
		}
	}


	/// <summary>
	/// Restarts the opening animation from an empty background and makes the tree visible and
	/// clickable at once.
	/// </summary>
	public void ShowTechnologyTree()
	{
		techOpenTimer = 0f;
		isOpeningTech = true;
		techTreeBackgrounds.fillAmount = 0f;
		technologyRoot.alpha = 1f;
		technologyRoot.blocksRaycasts = true;
	}

	/// <summary>
	/// Both phase flags are cleared so Update cannot keep animating a hidden tree, and the nodes
	/// are shrunk to zero so the next opening pops them in again.
	/// </summary>
	public void HideTechnologyTree()
	{
		isOpeningTech = false;
		isPopping = false;
		technologyRoot.alpha = 0f;
		technologyRoot.blocksRaycasts = false;
		foreach (var node in technologyTree)
		{
			node.transform.localScale = new Vector3(0, 0, 1);
		}

		techTreeBackgrounds.fillAmount = 0f;
	}

	/// <summary>
	/// Listener for the show-locked toggle: re-judges each recipe against the crafted IDs, then
	/// re-filters with the stored category so the pie menu reflects the new setting.
	/// </summary>
	private void ShowLocked(bool state)
	{
		showLockedReciepes = state;
		foreach (var recItem in recList)
		{
			recItem.UpdateUnlockedState(craftedReciepes, showLockedReciepes);
		}

		FilterReciepes(types);
	}


	/// <summary>
	/// The lists must exist before LoadAvailableReciepes, because AddReciepe appends to both;
	/// SetupMenu runs last so the category flags set while adding are applied.
	/// </summary>
	public void DefaultInit()
	{
		recList = new List<ReciepeItem>();
		craftedReciepes = new List<int>();
		LoadAvailableReciepes();
		SetupMenu();
	}

	public void SetupMenu()
	{
		menu.SetupCategoryMenu(hasWeapon, hasNades, hasHeal, hasGadgets);
	}

	/// <summary>
	/// Adds each database recipe as LOCKED; AddReciepe then re-judges non-crafted items, which may
	/// raise their state.
	/// </summary>
	public void LoadAvailableReciepes()
	{
		var recs = DataBaseManager.GetElements(DataType.Reciepe);
		foreach (var s in recs)
		{
			Reciepe v = s as Reciepe;
			AddReciepe(v, REC_STATE.LOCKED);
		}
	}

	/// <summary>
	/// Rebuilds activeReciepes from recList. Each category checks the recipe's item type and then
	/// looks up the item: weapon means rechargeable equipment, nade and consum mean grenade or heal
	/// equipment, and gadget means a special gadget resource.
	/// </summary>
	public void FilterReciepes(FilterState filter)
	{
		if (activeReciepes == null)
			activeReciepes = new List<PieMenuElement>();

		activeReciepes.Clear();
		foreach (var recItem in recList)
		{
			bool canShow = false;
			switch (filter)
			{
				case FilterState.weapon:
					if (recItem.reciepe.ItType == DataType.Equipment)
					{
						Equipment eq = DataBaseManager.GetElement(recItem.reciepe.ItemID, DataType.Equipment, false) as
							Equipment;
						if (eq.Rechargable)
							canShow = true;
					}

					break;
				case FilterState.nade:
					if (recItem.reciepe.ItType == DataType.Equipment)
					{
						Equipment eq = DataBaseManager.GetElement(recItem.reciepe.ItemID, DataType.Equipment, false) as
							Equipment;
						if (eq.EquipType == EquipmentType.grenade)
							canShow = true;
					}

					break;
				case FilterState.gadget:
					if (recItem.reciepe.ItType == DataType.Resources)
					{
						Resource gadg = DataBaseManager.GetElement(recItem.reciepe.ItemID, DataType.Resources, false) as
							Resource;
						if (gadg.specialItem && gadg.specialType == ResourceSpecialType.gadget)
							canShow = true;
					}

					break;
				case FilterState.consum:
					if (recItem.reciepe.ItType == DataType.Equipment)
					{
						Equipment eq = DataBaseManager.GetElement(recItem.reciepe.ItemID, DataType.Equipment, false) as
							Equipment;
						if (eq.EquipType == EquipmentType.heal)
							canShow = true;
					}

					break;
				// Technology matches by item type alone, but only Workbench-held recipes can reach
				// the pie menu below.
				case FilterState.technology:
					if (recItem.reciepe.ItType == DataType.BaseImprovement ||
					   recItem.reciepe.ItType == DataType.Gear ||
					   recItem.reciepe.ItType == DataType.PassiveEffect ||
					   recItem.reciepe.ItType == DataType.Program)
						canShow = true;

					break;
			}

			// Locked recipes are dropped unless the show-locked toggle is on, whatever category
			// they matched.
			if (!showLockedReciepes && recItem.GetUnlockedState() == REC_STATE.LOCKED)
				canShow = false;

			if (canShow && recItem.reciepe.reciepeHolder == RECIEPE_HOLDER.Workbrench)
			{
				activeReciepes.Add(new PieMenuElement(recItem.gameObject.transform));
			}

			// Every Workbench-held item is deactivated, matched or not; the tree nodes are left
			// untouched.
			if (recItem.reciepe.reciepeHolder == RECIEPE_HOLDER.Workbrench)
				recItem.gameObject.SetActive(false);
		}

		ShowPieMenu();
	}

	/// <summary>
	/// Shows the first eight filtered recipes, or fewer. With 12 recipes endPieIndex is 7 and the
	/// slide buttons appear; with 5 it is 4. With none it is -1, so GetRange(0, 0) passes an empty
	/// list.
	/// </summary>
	private void ShowPieMenu()
	{
		startPieIndex = 0;
		endPieIndex = activeReciepes.Count > 8 ? 7 : activeReciepes.Count - 1;
		if (activeReciepes.Count > 8)
		{
			menu.ShowSlideButtons();
		}
		else
		{
			menu.HideSlideButtons();
		}

		craftWindowRoot.SetActive(false);
		menu.SetMainContent(activeReciepes.GetRange(startPieIndex, endPieIndex - startPieIndex + 1));
	}

	/// <summary>
	/// Holds slideBlock for one slide duration plus 0.05 s so a new slide cannot start while the
	/// menu is still moving.
	/// </summary>
	IEnumerator SlideDelay()
	{
		slideBlock = true;
		yield return new WaitForSeconds(menu.contentMenu.slideOneTime + 0.05f);
		slideBlock = false;
	}

	/// <summary>
	/// Moves the window one place back, wrapping both ends. With 12 recipes and a window of 0..7,
	/// start becomes 11 and end becomes 6, and element 11 is handed to the menu as the new leftmost
	/// entry.
	/// </summary>
	public void SlideLeft()
	{
		if (!slideBlock)
		{
			StartCoroutine(SlideDelay());
			craftWindowRoot.SetActive(false);
			startPieIndex = startPieIndex == 0 ? activeReciepes.Count - 1 : startPieIndex - 1;
			endPieIndex = endPieIndex == 0 ? activeReciepes.Count - 1 : endPieIndex - 1;
			menu.SlideLeft(activeReciepes[startPieIndex]);
		}
	}

	public void DisableCraftWindow()
	{
		craftWindowRoot.SetActive(false);
	}

	/// <summary>
	/// Moves the window one place forward, wrapping at the end of the list. A window of 0..7
	/// becomes 1..8, and element 8 is handed to the menu as the new rightmost entry.
	/// </summary>
	public void SlideRight()
	{
		if (!slideBlock)
		{
			StartCoroutine(SlideDelay());
			craftWindowRoot.SetActive(false);
			startPieIndex = startPieIndex == activeReciepes.Count - 1 ? 0 : startPieIndex + 1;
			endPieIndex = endPieIndex == activeReciepes.Count - 1 ? 0 : endPieIndex + 1;
			menu.SlideRight(activeReciepes[endPieIndex]);
		}
	}

	/// <summary>
	/// Any visibility change hides the technology tree by zeroing its alpha.
	/// </summary>
	public override void SetVisible(bool st)
	{
		base.SetVisible(st);
		technologyRoot.alpha = 0f;
	}


	/// <summary>
	/// Stores the filter so ShowLocked can re-apply it, then drops the selection because the
	/// selected recipe may no longer be listed.
	/// </summary>
	public void ApplyFilter(FilterState st)
	{
		types = st;
		FilterReciepes(st);
		ClearActiveReciepe();
	}


	/// <summary>
	/// With activeRec null, RefreshCost skips its checks, so the button is disabled and the
	/// no-resources text hidden here directly.
	/// </summary>
	private void ClearActiveReciepe()
	{
		activeRec = null;
		foreach (var recItem in recList)
		{
			recItem.SetSelectedState(false);
		}

		foreach (var cost in costList)
		{
			Destroy(cost.gameObject);
		}

		costList.Clear();
		craftButton.interactable = false;
		noResText.SetActive(false);
	}

	/// <summary>
	/// Shows the detail window for item and rebuilds its cost rows and effect lines by item type.
	/// The previous selection is cleared by the deselect loop near the end, not by
	/// ClearActiveReciepe.
	/// </summary>
	public void SelectReciepe(ReciepeItem item)
	{
		craftWindowRoot.SetActive(true);
		activeRec = item;
		item.SetSelectedState(true);
		UpdateCost(activeRec.reciepe);

		//clear effect lines
		foreach (var line in craftEffectLines)
		{
			Destroy(line);
		}

		craftEffectLines.Clear();
		// Equipment gets one effect line per active effect.
		if (item.reciepe.ItType == DataType.Equipment)
		{
			Equipment eq = DataBaseManager.GetElement(item.reciepe.ItemID, item.reciepe.ItType, false) as Equipment;


			foreach (var eff in eq.GetActiveEffects())
			{
				GameObject go = Instantiate(craftEffectLine);
				go.transform.parent = craftEffectHolder;
				go.transform.SetAsLastSibling();
				go.transform.localScale = Vector3.one;
				TooltipLine tl = go.GetComponent<TooltipLine>();
				tl.OnCreate(eff);
				craftEffectLines.Add(go);
			}
		}

		// A program lists a heading, its output resource with OutputCount, a second heading and
		// one line per input cost. Each text line drops any TextLocale child before its text is
		// set from Language.Get.
		if (item.reciepe.ItType == DataType.Program)
		{
			Program pr = DataBaseManager.GetElement(item.reciepe.ItemID, DataType.Program, false) as Program;
			GameObject go = Instantiate(craftTextLine);
			go.transform.parent = craftEffectHolder;
			go.transform.SetAsLastSibling();
			go.transform.localScale = Vector3.one;
			TextLocale loc = go.GetComponentInChildren<TextLocale>();
			if (loc != null)
				Destroy(loc);
			go.GetComponentInChildren<Text>().text = Language.Get("workbench_produces");
			craftEffectLines.Add(go);
			Resource res = DataBaseManager.GetElement(pr.OutResourceID, DataType.Resources, false) as Resource;


			GameObject go1 = Instantiate(craftCostLine);
			go1.transform.parent = craftEffectHolder;
			go1.transform.SetAsLastSibling();
			go1.transform.localScale = Vector3.one;
			ResourceCostLine rc = go1.GetComponent<ResourceCostLine>();
			rc.SetupNewItem(res, pr.OutputCount);
			craftEffectLines.Add(go1);

			GameObject go2 = Instantiate(craftTextLine);
			go2.transform.parent = craftEffectHolder;
			go2.transform.SetAsLastSibling();
			go2.transform.localScale = Vector3.one;
			TextLocale loc1 = go2.GetComponentInChildren<TextLocale>();
			if (loc1 != null)
				Destroy(loc1);
			go2.GetComponentInChildren<Text>().text = Language.Get("workbench_required");
			craftEffectLines.Add(go2);

			foreach (var price in pr.GetResourceCost())
			{
				Item r = DataBaseManager.GetElement(price.ResourceId, DataType.Resources, false) as Item;
				GameObject go3 = Instantiate(craftCostLine);
				go3.transform.parent = craftEffectHolder;
				go3.transform.SetAsLastSibling();
				go3.transform.localScale = Vector3.one;
				ResourceCostLine rc1 = go3.GetComponent<ResourceCostLine>();
				rc1.SetupNewItem(r, price.Count);
				craftEffectLines.Add(go3);
			}
		}

		// Gear shows its output resource as a MinCount to MaxCount range and appends the
		// production time number to the localised label.
		if (item.reciepe.ItType == DataType.Gear)
		{
			Gear gear = DataBaseManager.GetElement(item.reciepe.ItemID, DataType.Gear, false) as Gear;
			GameObject go = Instantiate(craftTextLine);
			go.transform.parent = craftEffectHolder;
			go.transform.SetAsLastSibling();
			go.transform.localScale = Vector3.one;
			TextLocale loc = go.GetComponentInChildren<TextLocale>();
			if (loc != null)
				Destroy(loc);
			go.GetComponentInChildren<Text>().text = Language.Get("workbench_produces");
			craftEffectLines.Add(go);
			Resource res = DataBaseManager.GetElement(gear.OutResourceID, DataType.Resources, false) as Resource;


			GameObject go1 = Instantiate(craftCostLine);
			go1.transform.parent = craftEffectHolder;
			go1.transform.SetAsLastSibling();
			go1.transform.localScale = Vector3.one;
			ResourceCostLine rc = go1.GetComponent<ResourceCostLine>();
			rc.SetupNewItem(res, gear.MinCount, gear.MaxCount);
			craftEffectLines.Add(go1);

			GameObject go2 = Instantiate(craftTextLine);
			go2.transform.parent = craftEffectHolder;
			go2.transform.SetAsLastSibling();
			go2.transform.localScale = Vector3.one;
			TextLocale loc1 = go2.GetComponentInChildren<TextLocale>();
			if (loc1 != null)
				Destroy(loc1);
			go2.GetComponentInChildren<Text>().text = Language.Get("workbench_production_time") + gear.TimeToGain.ToString();
			craftEffectLines.Add(go2);

			
		}

		// A passive effect lists the items it unlocks first, then inserts three lines with
		// SetAsFirstSibling. Each insertion goes to the top, so the final order is the parameters
		// heading, the stat effect line, the allows-to-create heading, then the unlocked items.
		if (item.reciepe.ItType == DataType.PassiveEffect)
		{
			PassiveEffect pas = DataBaseManager.GetElement(item.reciepe.ItemID, DataType.PassiveEffect, false) as
				PassiveEffect;


			// unlocksItems becomes true when at least one equipment or resource recipe lists this passive
			// effect as an unlock requirement. The heading line is only added in that case.
			bool unlocksItems = false;
			foreach (var s in DataBaseManager.GetElements(DataType.Reciepe))
			{
				Reciepe v = s as Reciepe;
				if (v.UnlockRequirement.Contains(item.reciepe.ReciepeId))
				{
					if (v.ItType == DataType.Equipment || v.ItType == DataType.Resources)
					{
						Item unlockedItem = DataBaseManager.GetElement(v.ItemID, v.ItType, false) as Item;
						unlocksItems = true;
						GameObject go4 = Instantiate(craftCostLine);
						go4.transform.parent = craftEffectHolder;
						go4.transform.SetAsLastSibling();
						go4.transform.localScale = Vector3.one;
						ResourceCostLine rc2 = go4.GetComponent<ResourceCostLine>();
						rc2.SetupNewItem(unlockedItem);
						craftEffectLines.Add(go4);
					}
				}
			}

			if (unlocksItems)
			{
				GameObject go = Instantiate(craftTextLine);
				go.transform.parent = craftEffectHolder;
				go.transform.SetAsFirstSibling();
				go.transform.localScale = Vector3.one;
				TextLocale loc = go.GetComponentInChildren<TextLocale>();
				if (loc != null)
					Destroy(loc);
				go.GetComponentInChildren<Text>().text = Language.Get("workbench_allows_to_create");
				craftEffectLines.Add(go);
			}

			GameObject go5 = Instantiate(craftEffectLine);
			go5.transform.parent = craftEffectHolder;
			go5.transform.SetAsFirstSibling();
			go5.transform.localScale = Vector3.one;
			TooltipLine tl = go5.GetComponent<TooltipLine>();
			tl.OnCreate(pas.StatID, pas.Delta);
			craftEffectLines.Add(go5);

			GameObject go1 = Instantiate(craftTextLine);
			go1.transform.parent = craftEffectHolder;
			go1.transform.SetAsFirstSibling();
			go1.transform.localScale = Vector3.one;
			TextLocale loc1 = go1.GetComponentInChildren<TextLocale>();
			if (loc1 != null)
				Destroy(loc1);
			go1.GetComponentInChildren<Text>().text = Language.Get("workbench_char_parameters");
			craftEffectLines.Add(go1);
		}

		// Deselects every other recipe by recipe ID.
		foreach (var recItem in recList)
		{
			if (recItem.reciepe.ReciepeId != item.reciepe.ReciepeId)
			{
				recItem.SetSelectedState(false);
			}
		}

		// A crafted recipe cannot be crafted again, so its button is hidden rather than merely
		// disabled.
		if (item.GetUnlockedState() == REC_STATE.CRAFTED)
		{
			craftButton.gameObject.SetActive(false);
			noResText.SetActive(false);
		}
		else
		{
			craftButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Fills the window header from the recipe's item, then creates one cost row per resource cost.
	/// Special character resources use specCostPrefab and all others use costPrefab.
	/// </summary>
	private void UpdateCost(Reciepe rec)
	{
		IDataBase data = DataBaseManager.GetElement(rec.ItemID, rec.ItType, false);
		craftWindowName.text = data.GetName();
		craftWindowDescr.text = ReciepeItem.GetItemDescription(data, rec.ItType);
		itemIcon.sprite = Resources.Load<Sprite>(data.GetIconPath());
		foreach (var cost in costList)
		{
			Destroy(cost.gameObject);
		}

		costList.Clear();
		foreach (var p in rec.GetResourceCost())
		{
			GameObject go;
			Resource res = DataBaseManager.GetElement(p.ResourceId, DataType.Resources, false) as Resource;
			if (res.specialItem && res.specialType == ResourceSpecialType.character)
			{
				go = Instantiate(specCostPrefab);
			}
			else
			{
				go = Instantiate(costPrefab);
			}


			go.transform.parent = costHolder.transform;
			go.transform.localScale = Vector3.one;
			CostItem costItem = go.GetComponent<CostItem>();
			costItem.SetupNewItem(p);
			costList.Add(costItem);
		}

		// Knowledge is shown as an extra row only when the recipe costs some.
		if (rec.KnowledgeCost > 0)
		{
			GameObject go = Instantiate(costPrefab);
			go.transform.parent = costHolder.transform;
			go.transform.localScale = Vector3.one;
			CostItem costItem = go.GetComponent<CostItem>();
			costItem.SetupNewItem(rec.KnowledgeCost);
			costList.Add(costItem);
		}

		// Colours the new rows and sets the button straight away rather than waiting for the next
		// Tick.
		RefreshCost();
	}

	/// <summary>
	/// Snapshot of each recipe's ID and current state, in recList order.
	/// </summary>
	public List<ReciepeData> GetReciepeList()
	{
		List<ReciepeData> reciepes = new List<ReciepeData>();
		foreach (var recItem in recList)
		{
			reciepes.Add(new ReciepeData(recItem.reciepe.ReciepeId, recItem.GetUnlockedState()));
		}

		return reciepes;
	}

	public override void Tick()
	{
		RefreshCost();
	}

	/// <summary>
	/// This is called on every Tick while a recipe is selected, so row colours and the button
	/// track the inventory live. With no recipe selected it does nothing and leaves the button as
	/// it was.
	/// </summary>
	private void RefreshCost()
	{
		if (activeRec != null)
		{
			// allOk ends true only if every row is met. For example, with 5 knowledge against a
			// row of 8, that row turns red and the button stays disabled.
			bool allOk = true;
			foreach (var cost in costList)
			{
				if (!cost.IsKnowledge())
				{
					bool enough = mainClock.inventory.CheckItem(cost.resource.External_id, cost.resource.Type,
						cost.cnt);
					cost.SetState(enough);
					allOk &= enough;
				}
				else
				{
					bool enough = mainClock.paramHolder.GetCurrentKnowledge() >= cost.cnt;
					cost.SetState(enough);
					allOk &= enough;
				}
			}

			// Repeats the knowledge check directly, so it still applies when no knowledge row
			// exists; with KnowledgeCost 0 it always passes.
			allOk &= mainClock.paramHolder.GetCurrentKnowledge() >= activeRec.reciepe.KnowledgeCost;

			allOk &= !(activeRec.GetUnlockedState() == REC_STATE.CRAFTED);
			craftButton.interactable = allOk;
			// The no-resources text is shown only for uncrafted recipes that fail a check.
			if (activeRec.GetUnlockedState() != REC_STATE.CRAFTED)
				noResText.SetActive(!allOk);
			else
				noResText.SetActive(false);
		}
	}

	/// <summary>
	/// Destroys every recipe item and forgets crafted IDs; the category flags and activeRec keep
	/// their values.
	/// </summary>
	public void ClearReciepeList()
	{
		foreach (var recItem in recList)
		{
			Destroy(recItem.gameObject);
		}

		recList.Clear();
		craftedReciepes = new List<int>();
	}

	public void OnCraftButton()
	{
		CraftReciepe(activeRec);
	}

	/// <summary>
	/// Generator-held recipes are bound to every tree node with a matching reciepeID, and
	/// Workbench-held recipes get a new item under ContentHolder. Recipes with any other holder are
	/// ignored. A non-crafted recipe is judged against the crafted IDs recorded so far, so the
	/// result depends on the order recipes are added.
	/// </summary>
	public void AddReciepe(Reciepe rec, REC_STATE st)
	{
		if (rec.reciepeHolder == RECIEPE_HOLDER.Generator)
		{
			foreach (var node in technologyTree)
			{
				if (node.reciepeID == rec.ReciepeId)
				{
					node.SetupNewItem();
					node.SetState(st);
					if (st == REC_STATE.CRAFTED)
					{
						craftedReciepes.Add(node.reciepeID);
					}
					else
					{
						node.UpdateUnlockedState(craftedReciepes, showLockedReciepes);
					}

					recList.Add(node);
				}
			}
		}
		else if (rec.reciepeHolder == RECIEPE_HOLDER.Workbrench)
		{
			GameObject go = Instantiate(prefabObject);
			go.transform.parent = ContentHolder.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			ReciepeItem it = go.GetComponent<ReciepeItem>();
			it.SetupNewItem(rec);
			it.SetState(st);
			if (st == REC_STATE.CRAFTED)
			{
				craftedReciepes.Add(rec.ReciepeId);
			}
			else
			{
				it.UpdateUnlockedState(craftedReciepes, showLockedReciepes);
			}

			// Any recipe that is not locked reveals the workbench spine and button and sets the
			// category flag matching its item, using the same tests as FilterReciepes.
			if (it.GetUnlockedState() != REC_STATE.LOCKED)
			{
				spineObject.SetActive(true);
				wbButton.GetComponent<Image>().enabled = true;
				Debug.Log("UNLOCKED REC ID: " + rec.ReciepeId);
				Item item = DataBaseManager.GetElement(it.reciepe.ItemID, it.reciepe.ItType, false) as Item;
				if (item is Equipment)
				{
					Equipment eq = item as Equipment;
					if (eq.Rechargable)
					{
						hasWeapon = true;
					}
					else if (eq.EquipType == EquipmentType.grenade)
					{
						hasNades = true;
					}
					else if (eq.EquipType == EquipmentType.heal)
					{
						hasHeal = true;
					}
				}

				if (item is Resource)
				{
					Resource resource = item as Resource;
					if (resource.specialItem && resource.specialType == ResourceSpecialType.gadget)
					{
						hasGadgets = true;
					}
				}
			}

			recList.Add(it);
		}
	}

	private void AddAvaliableReciepes()
	{
		var recs = DataBaseManager.GetElements(DataType.Reciepe);
		foreach (var s in recs)
		{
			Reciepe v = s as Reciepe;
			AddReciepe(v, REC_STATE.LOCKED);
		}
	}

	/// <summary>
	/// Returns the first recipe item whose item ID and type both match, or null if none does.
	/// </summary>
	public ReciepeItem GetReciepeItem(int itemID, DataType itType)
	{
		foreach (var recItem in recList)
		{
			if (recItem.reciepe.ItemID == itemID && recItem.reciepe.ItType == itType)
			{
				return recItem;
			}
		}

		return null;
	}

	/// <summary>
	/// When fromCase is true the resource and knowledge checks and the spending are skipped, and
	/// the item is set to UNLOCKED instead. Equipment and resource recipes just add one item to the
	/// inventory and keep their state, so they can be crafted again. Every other type is marked
	/// crafted and never leaves the crafted list.
	/// </summary>
	public void CraftReciepe(ReciepeItem item, bool fromCase = false)
	{
		bool hasKnowledge = item.reciepe.KnowledgeCost <= mainClock.paramHolder.GetCurrentKnowledge();
		if ((mainClock.inventory.CheckResources(item.reciepe.GetResourceCost()) && hasKnowledge) || fromCase)
		{
			if (item.reciepe.reciepeHolder == RECIEPE_HOLDER.Workbrench)
			{
				aSource.PlayOneShot(craftItemSound);
			}
			else
			{
				aSource.PlayOneShot(craftTechSound);
			}

			if (!fromCase)
			{
				mainClock.inventory.RemoveResourceSet(item.reciepe.GetResourceCost());
				mainClock.paramHolder.RetrieveKnowledgePionts(item.reciepe.KnowledgeCost);
			}
			else
			{
				item.SetState(REC_STATE.UNLOCKED);
			}

			IDataBase ir = DataBaseManager.GetElement(item.reciepe.ItemID, item.reciepe.ItType, false);
			brenchPopup.PushMessage(ir.GetName(), 1, ir.GetIconPath());
			brenchPopup.ShowMessages();
			if (item.reciepe.ItType == DataType.Equipment)
			{
				Equipment eq = DataBaseManager.GetElement(item.reciepe.ItemID, DataType.Equipment, false) as Equipment;
				// Crafted equipment starts with half its MaxUses, for example 10 gives 5.
				eq.SetCurrentUses(eq.MaxUses / 2);
				mainClock.inventory.AddItems(eq, 1);
				if (StarStoryAnalytics.Instance != null)
				{
					StarStoryAnalytics.Instance.SendCraftWorkbrench(eq.GetName());
				}
			}
			else if (item.reciepe.ItType == DataType.Resources)
			{
				Resource r = DataBaseManager.GetElement(item.reciepe.ItemID, DataType.Resources, false) as Resource;
				mainClock.inventory.AddItems(r, 1);
				if (StarStoryAnalytics.Instance != null)
				{
					StarStoryAnalytics.Instance.SendCraftWorkbrench(r.GetName());
				}
			}
			else
			{
				if (StarStoryAnalytics.Instance != null)
				{
					StarStoryAnalytics.Instance.SendCraftTech(item.reciepe.GetName());
				}

				switch (item.reciepe.ItType)
				{
					case DataType.Gear:
						mainClock.scrapPile.AddGear(DataBaseManager.GetElement(item.reciepe.ItemID, DataType.Gear, false)
							as Gear);
						break;
					case DataType.Program:
						Program pr = DataBaseManager.GetElement(item.reciepe.ItemID, DataType.Program, false) as Program;
						mainClock.droidBay.AddProgram(pr);
						break;
					case DataType.PassiveEffect:
						PassiveEffect p = DataBaseManager.GetElement(item.reciepe.ItemID, DataType.PassiveEffect, false)
							as PassiveEffect;
						mainClock.paramHolder.AddPassiveEffect(p);
						break;
					case DataType.BaseImprovement:
						BaseImprovement b =
							DataBaseManager.GetElement(item.reciepe.ItemID, DataType.BaseImprovement, false) as
								BaseImprovement;
						mainClock.AddBaseImprovement(b);
						break;
				}

				// Crafting a technology can unlock dependent recipes, so every item is re-judged
				// against the grown crafted list and the category flags are raised for newly
				// available ones. The spine and button are shown for any unlocked equipment, but
				// for resources only for gadgets.
				item.MarkReciepeCrafted();
				craftedReciepes.Add(item.reciepe.ReciepeId);
				foreach (var recItem in recList)
				{
					recItem.UpdateUnlockedState(craftedReciepes, showLockedReciepes);
					if (recItem.GetUnlockedState() != REC_STATE.LOCKED)
					{
						Item its = DataBaseManager.GetElement(recItem.reciepe.ItemID, recItem.reciepe.ItType, false) as
							Item;
						if (its is Equipment)
						{
							Equipment eq = its as Equipment;
							if (eq.Rechargable)
							{
								hasWeapon = true;
							}
							else if (eq.EquipType == EquipmentType.grenade)
							{
								hasNades = true;
							}
							else if (eq.EquipType == EquipmentType.heal)
							{
								hasHeal = true;
							}

							spineObject.SetActive(true);
							wbButton.GetComponent<Image>().enabled = true;
						}

						if (its is Resource)
						{
							Resource resource = its as Resource;
							if (resource.specialItem && resource.specialType == ResourceSpecialType.gadget)
							{
								spineObject.SetActive(true);
								wbButton.GetComponent<Image>().enabled = true;
								hasGadgets = true;
							}
						}
					}
				}

				// The window is closed and the category menu rebuilt so new categories appear at
				// once.
				craftWindowRoot.SetActive(false);

				menu.SetupCategoryMenu(hasWeapon, hasNades, hasHeal, hasGadgets);
			}
		}
		else
		{
			messageLine.NewMessage("Not enough resources or knowledge points to craft!");
		}
	}
}
