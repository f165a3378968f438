/*
 * Creates the shared prefabs that the lobby's scripts instantiate, once, and keeps them in static
 * fields. Make builds them all in one pass through Prefab, which hands each new object to
 * EngineHost.BuildPrefab with a RectTransform added before the build step runs. Tooltip and Tip
 * are Prefab with a fixed component setup. Any prefab another one uses is assigned earlier:
 * Grayscale before the gear, cost and bag rows, EffectLine before the equipment tooltip, and
 * CostLine before the program tooltip. Many setups call Build.Fill and only then hide fields this
 * code does not assign.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs that the base's scripts instantiate: inventory cells, cost rows, effect and text lines,
/// recipe, gear and droid recipe elements, the bag rows of the journey gate, popup messages, the
/// tooltips and the tutorial tips. Built once per engine, when the LobbyScene is first built.
/// </summary>
public static class LobbyPrefabs
{
	public static GameObject Item, SpecItem, Cost, SpecCost, EffectLine, CostLine, TextLine, Reciepe, Gear, DroidReciepe;
	public static GameObject Charge, Message, From, To;
	public static GameObject EquipTooltip, ResourceTooltip, CaseTooltip, RequirementTooltip, GearTooltip, ProgramTooltip,
		ReciepeTooltip, EffectTooltip;
	public static GameObject DroidTip, PileTip, ChargerTip, WorkbenchTip, InventoryTip, CapsulesTip, GeneratorTip, JourneyTip;

	/// <summary>
	/// One material, shared by the gear elements, the cost cells and the bag rows.
	/// </summary>
	public static Material Grayscale;

	public static void Make()
	{
		// Item is set in the same pass as all the other prefabs, so a non-null Item means Make has
		// already run, and a second call returns at once.
		if (Item != null)
			return;
		Grayscale = new Material { name = "Grayscale" };
		Item = Prefab("LobbyItem", go => Cell(go, false));
		SpecItem = Prefab("LobbySpecItem", go => Cell(go, true));
		Cost = Prefab("CostItem", go => CostItem(go, false));
		SpecCost = Prefab("SpecCostItem", go => CostItem(go, true));
		EffectLine = Prefab("EffectLine", go =>
		{
			TooltipLine line = Build.Fill(go.AddComponent<TooltipLine>());
			line.count.gameObject.SetActive(false);
		});
		CostLine = Prefab("CostLine", go => Build.Fill(go.AddComponent<ResourceCostLine>()));
		// TextLocale is added to the Text child, not to the prefab's root.
		TextLine = Prefab("TextLine", go => Build.Text("Text", go.transform).gameObject.AddComponent<TextLocale>());
		Reciepe = Prefab("ReciepeItem", go => RecipeItem(go));
		Gear = Prefab("GearElement", go =>
		{
			GearElement gear = go.AddComponent<GearElement>();
			gear.grayscale = Grayscale;
			// The root's click shows Approve, and Approve's click runs OnGearClick, so a gear is
			// chosen in two clicks. The root's Button is added only after Fill.
			gear.approveButton = Build.Button("Approve", go.transform, gear.OnGearClick).gameObject;
			Build.Hover(go, gear.ShowTooltip, gear.HideTooltip);
			Build.Fill(gear);
			go.AddComponent<Button>().onClick.AddListener(gear.ShowApproveButton);
			gear.approveButton.SetActive(false);
			gear.selected.SetActive(false);
		});
		DroidReciepe = Prefab("DroidReciepeElement", go =>
		{
			DroidReciepeElement element = go.AddComponent<DroidReciepeElement>();
			element.buttonObject = go.AddComponent<Button>();
			element.buttonObject.onClick.AddListener(element.CraftReciepe);
			// The recipe element's button starts non-interactable.
			element.buttonObject.interactable = false;
			Build.Fill(element);
		});
		Charge = Prefab("Charge", go => go.AddComponent<Image>());
		Message = Prefab("ResourceMessage", go =>
		{
			go.AddComponent<CanvasGroup>();
			DamageIconElement message = Build.Fill(go.AddComponent<DamageIconElement>());
			message.positiveColor = Color.green;
			message.negativeColor = Color.red;
		});
		From = Prefab("FromItem", go => BagRow(go.AddComponent<FromItem>(), go));
		To = Prefab("ToItem", go => BagRow(go.AddComponent<ToItem>(), go));

		EquipTooltip = Tooltip<EquipmentTooltip>("EquipTooltip", t =>
		{
			t.effectLineRef = EffectLine;
			Build.Fill(t);
			// bottomObjects reads chargeRoot and coolDownRoot, so it is set after Fill, and both
			// roots then start hidden.
			t.bottomObjects = new[] { t.chargeRoot.transform, t.coolDownRoot.transform };
			Hide(t.chargeRoot, t.coolDownRoot, t.inStock.gameObject);
		});
		ResourceTooltip = Tooltip<ResourceTooltip>("ResourceTooltip", t => Hide(Build.Fill(t).usedIn, t.inStock.gameObject));
		CaseTooltip = Tooltip<CaseTooltip>("CaseTooltip", t => Build.Fill(t));
		RequirementTooltip = Tooltip<RequirementTooltip>("RequirementTooltip", t => Build.Fill(t));
		GearTooltip = Tooltip<GearTooltip>("GearTooltip", t => Build.Fill(t));
		ProgramTooltip = Tooltip<ProgramTooltip>("ProgramTooltip", t =>
		{
			t.costLineReference = CostLine;
			Hide(Build.Fill(t).notEnough.gameObject);
		});
		ReciepeTooltip = Tooltip<ReciepeTooltip>("ReciepeTooltip", t => Hide(Build.Fill(t).inStock.gameObject));
		EffectTooltip = Tooltip<ActiveEffectTooltip>("EffectTooltip", t => Build.Fill(t));

		DroidTip = Tip("DroidTip");
		PileTip = Tip("PileTip");
		ChargerTip = Tip("ChargerTip");
		WorkbenchTip = Tip("WorkbenchTip");
		InventoryTip = Tip("InventoryTip");
		CapsulesTip = Tip("CapsulesTip");
		GeneratorTip = Tip("GeneratorTip");
		JourneyTip = Tip("JourneyTip");
	}

	static GameObject Prefab(string name, Action<GameObject> build)
	{
		return EngineHost.BuildPrefab(name, go =>
		{
			// The RectTransform is added first, so the build step's UI components sit on a
			// RectTransform object.
			go.AddComponent<RectTransform>();
			build(go);
		});
	}

	static void Hide(params GameObject[] objects)
	{
		foreach (GameObject go in objects)
			go.SetActive(false);
	}

	/// <summary>An inventory cell; only the cell for character resources has the counter background
	/// (InventoryItem reads it as a resource's).</summary>
	static void Cell(GameObject go, bool special)
	{
		InventoryItem item = go.AddComponent<InventoryItem>();
		go.AddComponent<Image>();
		// A click calls OnItemClick, and hovering shows and hides the item's tooltip.
		go.AddComponent<Button>().onClick.AddListener(item.OnItemClick);
		item.itemCountText = Build.Text("Count", go.transform);
		item.itemIcon = Build.Add<Image>("Icon", go.transform);
		if (special)
			item.counterBack = Build.Add<Image>("CounterBack", go.transform);
		// The diod is a NewItemLight added on its own Image child.
		item.diod = Build.Add<Image>("Diod", go.transform).gameObject.AddComponent<NewItemLight>();
		Build.Hover(go, item.ShowTooltip, item.HideTooltip);
	}

	static void CostItem(GameObject go, bool special)
	{
		CostItem cost = go.AddComponent<CostItem>();
		cost.count = Build.Text("Count", go.transform);
		cost.icon = Build.Add<Image>("Icon", go.transform);
		if (special)
			cost.counterBack = Build.Add<Image>("CounterBack", go.transform);
		cost.unactive = Build.UI("Unactive", go.transform);
		cost.unactive.SetActive(false);
		cost.grayscaleMaterial = Grayscale;
		cost.enoughCountColor = Color.white;
		// The count colour choices are white for enough and red for less.
		cost.lessCountColor = Color.red;
		Build.Hover(go, cost.ShowTooltip, cost.HideTooltip);
	}

	/// <summary>A recipe element: the workbench's prefab and the technology tree's placed items.</summary>
	public static ReciepeItem RecipeItem(GameObject go)
	{
		ReciepeItem item = go.AddComponent<ReciepeItem>();
		item.button = go.AddComponent<Button>();
		item.button.onClick.AddListener(item.OnReciepeClick);
		// The item starts non-interactable, and after Fill its selected, crafted and glow
		// indicators are hidden.
		item.button.interactable = false;
		Build.Hover(go, item.ShowTooltip, item.HideTooltip);
		Build.Fill(item);
		Hide(item.selectedIndicator, item.craftedStatus, item.availGlow);
		return item;
	}

	/// <summary>
	/// Any row that is not a FromItem is handled as a ToItem. A FromItem's click calls MoveOne and
	/// a ToItem's click calls DeletePressed; everything else is set the same way for both.
	/// </summary>
	static void BagRow(Component row, GameObject go)
	{
		Button button = go.AddComponent<Button>();
		FromItem from = row as FromItem;
		ToItem to = row as ToItem;
		if (from != null)
		{
			from.grayscale = Grayscale;
			button.onClick.AddListener(from.MoveOne);
			Build.Hover(go, from.ShowTooltip, from.HideTooltip);
			Build.Fill(from);
			Hide(from.chargeAvaliable, from.batteryRoot, from.batteryRed);
		}
		else
		{
			to.grayscale = Grayscale;
			button.onClick.AddListener(to.DeletePressed);
			Build.Hover(go, to.ShowTooltip, to.HideTooltip);
			Build.Fill(to);
			Hide(to.chargeAvaliable, to.batteryRoot, to.batteryRed);
		}
	}

	static GameObject Tooltip<T>(string name, Action<T> setup) where T : Component
	{
		// Adds T to the prefab root and passes it to setup, which does the type-specific wiring.
		return Prefab(name, go => setup(go.AddComponent<T>()));
	}

	static GameObject Tip(string name)
	{
		// The tip's text is the prefab's own name, and Close calls DestroyObject on a
		// DestroyOnClick added to the tip's root.
		return Prefab(name, go =>
		{
			go.AddComponent<Image>();
			Build.Text("Text", go.transform, name);
			Build.Button("Close", go.transform, go.AddComponent<DestroyOnClick>().DestroyObject);
		});
	}
}
