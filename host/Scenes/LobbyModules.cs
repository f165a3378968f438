/*
 * Builds the lobby's module panels and lobby buttons and hands each module to the Clock. Make is
 * the single entry point: it builds Inventory first, because the journey gate's charge window
 * reads clock.inventory, then builds the other modules, the gate, and the buttons that call into
 * them. Each module builder follows the same order: create the panel, set its references and
 * prefabs, add its buttons, call Build.Fill, and only then reach fields this code never assigns
 * and hide the parts that start off. Correction has to be set before Make, because Generator
 * copies it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The LobbyScene's module panels with their links to the Clock, and the lobby buttons that open them
/// (each button opens its panel through the Blurrer and shows its tutorial tip).
/// </summary>
public class LobbyModules
{
	readonly Clock clock;
	/// <summary>
	/// canvas is the parent of the module panels and the gate. buttons is the parent of the lobby
	/// buttons, the Spine objects and the hidden module buttons.
	/// </summary>
	readonly Transform canvas, buttons;
	readonly StatusLine status;
	readonly Blurrer blurrer;
	readonly LobbyTutorial tutorial;

	/// <summary>
	/// Make sets Gate, and LobbyScene hands it to the Blurrer afterwards. Generator reads
	/// Correction during Make, so it must already be set at that point.
	/// </summary>
	public JourneyGate Gate;
	public LobbyColorCorrection Correction;

	public LobbyModules(Clock clock, Transform canvas, Transform buttons, StatusLine status, Blurrer blurrer, LobbyTutorial tutorial)
	{
		this.clock = clock;
		this.canvas = canvas;
		this.buttons = buttons;
		this.status = status;
		this.blurrer = blurrer;
		this.tutorial = tutorial;
	}

	/// <summary>
	/// The order matters. clock.inventory must exist before JourneyGate, and clock.scrapPile and
	/// clock.inventory must exist before the two direct buttons at the end, whose method groups are
	/// bound to those instances when the delegates are made.
	/// </summary>
	public void Make()
	{
		clock.inventory = Inventory();
		clock.generator = Generator();
		clock.scrapPile = ScrapPile();
		clock.droidBay = DroidBay();
		clock.droidCraft = DroidCraft();
		clock.paramHolder = ParamHolder();
		clock.workbrench = Workbrench();
		clock.caseOpener = CaseOpener();
		Gate = JourneyGate();
		// Capsules, Bike and Technology each add two listeners in this order: the Blurrer's open
		// call, then the tutorial's tip.
		LobbyScene.Button("Capsules", buttons, blurrer.OpenCaseOpener, tutorial.ShowCapsules);
		LobbyScene.Button("Bike", buttons, blurrer.OpenJourneyGate, tutorial.ShowJourney);
		LobbyScene.Button("Technology", buttons, blurrer.OpenTechnology, tutorial.ShowGenerator);
		// These two call module methods directly, with no Blurrer and no tip.
		LobbyScene.Button("Add10Scrap", buttons, clock.scrapPile.Add10Scrap);
		LobbyScene.Button("TestAddBatteries", buttons, clock.inventory.TestAddBatteries);
	}

	/// <summary>
	/// ScrapPile, DroidBay, Workbench and CaseOpener each get their own popup, parented to their
	/// panel, all with these same settings and the Message prefab.
	/// </summary>
	ResourcePopup Popup(Transform parent)
	{
		ResourcePopup popup = Build.Add<ResourcePopup>("Popup", parent);
		popup.damagePrefab = LobbyPrefabs.Message;
		popup.disappearTime = 2f;
		popup.minimalPause = 0.5f;
		popup.disappearHeight = 100f;
		return popup;
	}

	/// <summary>
	/// Used for the scrap pile's gear menu and the workbench's recipe menu. Both get the arc from 0
	/// to 1 radian, five visible elements, and ScaleUp on hover with nothing on exit.
	/// </summary>
	PieMenu Pie(string name, Transform parent)
	{
		PieMenu pie = Build.Add<PieMenu>(name, parent);
		pie.startRadian = 0f;
		pie.endRadian = 1f;
		pie.showElements = 5;
		pie.appearTime = 0.3f;
		pie.slideOneTime = 0.2f;
		pie.circleSize = 200f;
		Build.Hover(pie.gameObject, pie.ScaleUp, null);
		return pie;
	}

	/// <summary>A lobby button that appears (its image and click) only once its module has content.</summary>
	GameObject HiddenButton(string name, params UnityEngine.Events.UnityAction[] actions)
	{
		Button button = LobbyScene.Button(name, buttons, actions);
		// The clicks are already wired here, so showing the button later only needs its Image
		// enabled and interactable set to true again.
		button.GetComponent<Image>().enabled = false;
		button.interactable = false;
		return button.gameObject;
	}

	Generator Generator()
	{
		// The panel and the Juvebox sit on the canvas, while the Spine object and the NoCharge and
		// Charger buttons go under buttons.
		Generator gen = LobbyScene.Panel<Generator>("Generator", canvas);
		gen.mainClock = clock;
		gen.messageLine = status;
		gen.colorCorrection = Correction;
		gen.animator = LobbyScene.Spine<GeneratorAimator>("GeneratorSpine", buttons, "generator_off");
		gen.juvebox = Build.Fill(Build.Add<Juvebox>("Juvebox", canvas));
		LobbyScene.Button("JuveboxButton", gen.juvebox.transform, () => gen.juvebox.JuveboxClick());
		gen.juvebox.particles.SetActive(false);
		// The music gets a new AudioClip object named LobbyMusic and is set to loop.
		gen.juvebox.music.clip = new AudioClip { name = "LobbyMusic" };
		gen.juvebox.music.loop = true;
		gen.chargeButton = LobbyScene.Button("Charge", gen.transform, gen.ChargeOne);
		// The shiny effect is added but disabled, and the Charge button starts non-interactable.
		gen.chargeButton.gameObject.AddComponent<_2dxFX_Shiny_Reflect>().enabled = false;
		gen.chargeButton.interactable = false;
		// NoCharge runs EnableGeneratorFirst on the generator, then WalkToGenerator on the
		// Blurrer.
		gen.nochargeButton = LobbyScene.Button("NoCharge", buttons, gen.EnableGeneratorFirst, blurrer.WalkToGenerator).gameObject;
		LobbyScene.Button("Charger", buttons, blurrer.OpenGenerator, tutorial.ShowCharger);
		GameObject gray = Build.Add<_2dxFX_GrayScale>("Grayscale", buttons).gameObject;
		gen.grayscaleImages = new[] { gray };
		gen.noChargeIndicators = new[] { Build.UI("NoChargeIndicator", buttons) };
		gen.chargePrefab = LobbyPrefabs.Charge;
		// The timing and price rules come from LobbyScene's constants. batteryResourceID is the
		// same BatteryId that Inventory gets, so both refer to one resource.
		gen.DecreaseTimer = LobbyScene.DecreaseTimer;
		gen.MaxChargeLevel = LobbyScene.MaxChargeLevel;
		gen.StartPrice = LobbyScene.StartPrice;
		gen.PriceIncStep = LobbyScene.PriceIncStep;
		gen.PriceIncDelta = LobbyScene.PriceIncDelta;
		gen.batteryResourceID = LobbyScene.BatteryId;
		Build.Fill(gen);
		// Nothing here assigns battCountText, so this line relies on Build.Fill(gen) above.
		gen.battCountText.gameObject.SetActive(false);
		return gen;
	}

	ScrapPile ScrapPile()
	{
		ScrapPile pile = LobbyScene.Panel<ScrapPile>("ScrapPile", canvas);
		pile.gameObject.AddComponent<AudioSource>();
		pile.mainClock = clock;
		pile.messageLine = status;
		pile.popup = Popup(pile.transform);
		pile.menu = Pie("GearMenu", pile.transform);
		pile.contentRoot = Build.UI("Gears", pile.transform).transform;
		pile.gearPrefab = LobbyPrefabs.Gear;
		pile.animator = LobbyScene.Spine<ScrapPileAnimator>("PileSpine", buttons, "garbage_open");
		// SpineObject is the animator's own object. It is hidden after Fill together with the
		// scrap counter, so the pile starts unseen.
		pile.SpineObject = pile.animator.gameObject;
		pile.pileButton = HiddenButton("Pile", blurrer.OpenScrapPile, tutorial.ShowPile);
		LobbyScene.Button("Contract", pile.transform, pile.ActivateContract);
		// The pile starts with StartScrap (20) out of MaxScrap (100).
		pile.startCurrentScrap = LobbyScene.StartScrap;
		pile.startMaxScrap = LobbyScene.MaxScrap;
		pile.gearBackShowTime = 0.3f;
		Build.Fill(pile);
		// Both gear bars start empty.
		pile.gearBack.fillAmount = 0f;
		pile.gearBackEffect.fillAmount = 0f;
		pile.SpineObject.SetActive(false);
		pile.scrapCounterRoot.SetActive(false);
		return pile;
	}

	DroidBay DroidBay()
	{
		DroidBay bay = LobbyScene.Panel<DroidBay>("DroidBay", canvas);
		bay.mainClock = clock;
		bay.messageLine = status;
		bay.droidPopup = Popup(bay.transform);
		bay.costPrefab = LobbyPrefabs.Cost;
		bay.animator = LobbyScene.Spine<DroidBayAnimator>("DroidSpine", buttons, "paddock_idle");
		// The audio source is put on the Spine object and handed to its animator.
		bay.animator.aSource = bay.animator.gameObject.AddComponent<AudioSource>();
		bay.spineObject = bay.animator.gameObject;
		bay.droidButton = HiddenButton("Droids", blurrer.OpenDroidBay, tutorial.ShowDroid);
		bay.craftButton = LobbyScene.Button("CraftDroid", bay.transform, bay.CraftWorkerDroid);
		bay.startWorkersCurrent = LobbyScene.StartWorkers;
		bay.startWorkersMax = LobbyScene.MaxWorkers;
		bay.gainTime = LobbyScene.DroidGainTime;
		// WorkerCost is read row by row, and each two-value row becomes one ReciepePrice. The rows
		// {11, 2} and {12, 1} therefore give two prices, in that order.
		for (int i = 0; i < LobbyScene.WorkerCost.GetLength(0); i++)
			bay._workerCost.Add(new ReciepePrice(LobbyScene.WorkerCost[i, 0], LobbyScene.WorkerCost[i, 1]));

		DroidBayInterface iface = Build.Add<DroidBayInterface>("Interface", bay.transform);
		bay.iface = iface;
		iface.openTime = 0.5f;
		iface.programItems = new Transform[3];
		// The loop fills three slots, Program0 to Program2, in programItems order.
		for (int i = 0; i < iface.programItems.Length; i++)
			iface.programItems[i] = ProgramSlot(iface, i).transform;
		Build.Fill(iface);
		// Closing the program menu and parenting to selectedButtons both come after
		// Build.Fill(iface), since neither selectedButtons nor the menu parts are assigned here.
		iface.CloseProgramMenu();
		LobbyScene.Button("AddDroid", iface.selectedButtons, bay.AddDroid);
		LobbyScene.Button("RemoveDroid", iface.selectedButtons, bay.RemoveDroid);
		// Center runs the bay's OnCenterClick first, then opens the interface's program menu.
		LobbyScene.Button("Center", iface.transform, bay.OnCenterClick, iface.OpenProgramMenu);
		// The bay is filled last, after its interface is complete, and its Spine object is then
		// hidden.
		Build.Fill(bay);
		bay.spineObject.SetActive(false);
		return bay;
	}

	/// <summary>
	/// Builds one program slot. index is the slot's place in programItems and is what its Approve
	/// button passes, so slot 2 calls SetActiveProgram(2). Because index is a parameter, each
	/// slot's lambda keeps its own value.
	/// </summary>
	ProgramItem ProgramSlot(DroidBayInterface iface, int index)
	{
		ProgramItem slot = Build.Add<ProgramItem>("Program" + index, iface.transform);
		slot.gameObject.AddComponent<Image>();
		// The click and the tooltip belong to the part that shows a set program, so an empty slot takes neither.
		slot.programRoot = Build.UI("programRoot", slot.transform);
		Button button = slot.programRoot.AddComponent<Button>();
		// A click on a shown program runs OnProgramClick and then ShowApproveButton, so picking a
		// program takes two clicks: the program, then Approve.
		button.onClick.AddListener(slot.OnProgramClick);
		button.onClick.AddListener(slot.ShowApproveButton);
		Build.Hover(slot.programRoot, slot.ShowTooltip, slot.HideTooltip);
		slot.approveButton = LobbyScene.Button("Approve", slot.transform, () => iface.SetActiveProgram(index)).gameObject;
		Build.Fill(slot);
		// Both parts start hidden, after Fill.
		slot.approveButton.SetActive(false);
		slot.programRoot.SetActive(false);
		return slot;
	}

	DroidCraft DroidCraft()
	{
		DroidCraft craft = LobbyScene.Panel<DroidCraft>("DroidCraft", canvas);
		craft.mainClock = clock;
		craft.messageLine = status;
		craft.prefabObject = LobbyPrefabs.DroidReciepe;
		return Build.Fill(craft);
	}

	/// <summary>
	/// The holder gets no clock or status line, only knowledge settings: regeneration time 5,
	/// starting knowledge 5, maximum 20.
	/// </summary>
	ParamHolder ParamHolder()
	{
		ParamHolder holder = LobbyScene.Panel<ParamHolder>("ParamHolder", canvas);
		holder.knowledgeRegenTime = LobbyScene.KnowledgeRegenTime;
		holder.startKnowledgeCurrent = LobbyScene.StartKnowledge;
		holder.startKnowledgeMax = LobbyScene.StartKnowledgeMax;
		return Build.Fill(holder);
	}

	Workbrench Workbrench()
	{
		Workbrench bench = LobbyScene.Panel<Workbrench>("Workbrench", canvas);
		bench.gameObject.AddComponent<AudioSource>();
		bench.mainClock = clock;
		bench.messageLine = status;
		bench.brenchPopup = Popup(bench.transform);
		bench.prefabObject = LobbyPrefabs.Reciepe;
		bench.costPrefab = LobbyPrefabs.Cost;
		bench.specCostPrefab = LobbyPrefabs.SpecCost;
		bench.craftEffectLine = LobbyPrefabs.EffectLine;
		bench.craftCostLine = LobbyPrefabs.CostLine;
		bench.craftTextLine = LobbyPrefabs.TextLine;
		// The workbench's spineObject is a plain UI object; no Spine skeleton is added.
		bench.spineObject = Build.UI("WorkbenchSpine", buttons);
		bench.wbButton = LobbyScene.Button("Workbench", buttons, blurrer.OpenWorkbrench, tutorial.ShowWorkbench).gameObject;
		// The Image is disabled but, unlike HiddenButton, the button stays interactable.
		bench.wbButton.GetComponent<Image>().enabled = false;

		// The technology tree: a placed item for each recipe of the generator's bench.
		bench.technologyRoot = Build.Add<CanvasGroup>("Technology", bench.transform);
		// The tree starts invisible at alpha 0.
		bench.technologyRoot.alpha = 0f;
		bench.techTreeBackgrounds = Build.Add<Image>("TechBackground", bench.technologyRoot.transform);
		foreach (Reciepe rec in DataBaseManager.GetElements(DataType.Reciepe))
		{
			if (rec.reciepeHolder != RECIEPE_HOLDER.Generator)
				continue;
			// Each item is named "Tech" plus its recipe ID, so recipe 7 becomes Tech7, and it is
			// added to technologyTree in database order.
			ReciepeItem item = LobbyPrefabs.RecipeItem(Build.UI("Tech" + rec.ReciepeId, bench.technologyRoot.transform));
			item.reciepeID = rec.ReciepeId;
			bench.technologyTree.Add(item);
		}

		WorkbrenchMenu menu = Build.Add<WorkbrenchMenu>("Menu", bench.transform);
		bench.menu = menu;
		menu.contentMenu = Pie("Recipes", menu.transform);
		// Both slide buttons are registered in the pie's slideButtons, but their clicks go to the
		// bench.
		menu.contentMenu.slideButtons.Add(LobbyScene.Button("SlideLeft", menu.transform, bench.SlideLeft).gameObject);
		menu.contentMenu.slideButtons.Add(LobbyScene.Button("SlideRight", menu.transform, bench.SlideRight).gameObject);
		FilterSwitcher filter = Build.Add<FilterSwitcher>("Filter", menu.transform);
		menu.filterSwitcher = filter;
		filter.brench = bench;
		filter.tooltipController = clock.tooltipController;
		filter.contentBackShowTime = 0.2f;
		filter.contentBack = new[] { Build.Add<Image>("ContentBack", filter.transform) };
		// The filter is filled before the category buttons below bind to its Show methods.
		Build.Fill(filter);
		menu.weaponButton = LobbyScene.Button("Weapons", menu.transform, filter.ShowWeapons).gameObject;
		menu.nadeButton = LobbyScene.Button("Nades", menu.transform, filter.ShowNades).gameObject;
		menu.healButton = LobbyScene.Button("Heal", menu.transform, filter.ShowConsum).gameObject;
		menu.gadgetButton = LobbyScene.Button("Gadgets", menu.transform, filter.ShowGadget).gameObject;

		bench.craftButton = LobbyScene.Button("Craft", bench.transform, bench.OnCraftButton);
		// The craft window, the no-resource text, the spine object and the menu all start hidden,
		// after Fill.
		Build.Fill(bench);
		bench.craftWindowRoot.SetActive(false);
		bench.noResText.SetActive(false);
		bench.spineObject.SetActive(false);
		menu.gameObject.SetActive(false);
		return bench;
	}

	Inventory Inventory()
	{
		Inventory inv = LobbyScene.Panel<Inventory>("Inventory", canvas);
		inv.mainClock = clock;
		inv.ItemPrefab = LobbyPrefabs.Item;
		inv.specItemPrefab = LobbyPrefabs.SpecItem;
		inv.costItemRef = LobbyPrefabs.Cost;
		inv.specItemRef = LobbyPrefabs.SpecCost;
		inv.effectLineRef = LobbyPrefabs.EffectLine;
		inv.batteryResourceID = LobbyScene.BatteryId;
		// The notification diod is a child of the InventoryButton, so it appears on that button.
		inv.notificationDiod = Build.UI("NotificationDiod", LobbyScene.Button("InventoryButton", buttons,
			blurrer.OpenInventory, tutorial.ShowInventory).transform);
		inv.equipRoot = Build.UI("Equipment", inv.transform);
		inv.resourceRoot = Build.UI("Resources", inv.transform);
		// Each equipment kind gets a category object under equipRoot and a holder inside it; the
		// category comes back through the out field.
		inv.WeaponHolder = Holder(inv.equipRoot, "Weapon", out inv.WeaponCategory);
		inv.NadeHolder = Holder(inv.equipRoot, "Nade", out inv.NadeCategory);
		inv.ConsumHolder = Holder(inv.equipRoot, "Consum", out inv.ConsumCategory);
		inv.GadgetHolder = Holder(inv.equipRoot, "Gadget", out inv.GadgetCategory);
		inv.ResourceHolder = Build.UI("ResourceHolder", inv.resourceRoot.transform).transform;
		inv.SpecialHolder = Build.UI("SpecialHolder", inv.resourceRoot.transform).transform;
		// The equipment tab starts selected and the resource tab does not. Hiding resourceRoot
		// below matches that, so the equipment side shows first.
		inv.resourceTab = Tab(inv.transform, "ResourceTab", inv.ClickResourceTab, false);
		inv.equipTab = Tab(inv.transform, "EquipTab", inv.ClickEquipTab, true);
		Build.Fill(inv);
		inv.resourceRoot.SetActive(false);
		inv.notificationDiod.SetActive(false);
		return inv;
	}

	/// <summary>
	/// For "Weapon" this builds WeaponCategory under root and WeaponHolder under it. It returns the
	/// holder's transform and gives the category through category.
	/// </summary>
	static Transform Holder(GameObject root, string name, out GameObject category)
	{
		category = Build.UI(name + "Category", root.transform);
		return Build.UI(name + "Holder", category.transform).transform;
	}

	/// <summary>
	/// Fill runs before selectedState and unselectedState are read, since nothing here assigns
	/// them. Exactly one of the two is active, matching isSelected.
	/// </summary>
	static TabClickScript Tab(Transform parent, string name, UnityEngine.Events.UnityAction click, bool selected)
	{
		TabClickScript tab = Build.Fill(LobbyScene.Button(name, parent, click).gameObject.AddComponent<TabClickScript>());
		tab.isSelected = selected;
		tab.selectedState.SetActive(selected);
		tab.unselectedState.SetActive(!selected);
		return tab;
	}

	CaseOpener CaseOpener()
	{
		CaseOpener opener = LobbyScene.Panel<CaseOpener>("CaseOpener", canvas);
		opener.mainClock = clock;
		opener.popup = Popup(opener.transform);
		opener.dropPrefab = LobbyPrefabs.Item;
		// Its clicks are set by CaseOpener (open, then take).
		opener.openButton = LobbyScene.Button("Open", opener.transform);
		opener.openButton.interactable = false;
		opener.leftButton = LobbyScene.Button("Left", opener.transform, opener.OnLeftClicked);
		opener.rightButton = LobbyScene.Button("Right", opener.transform, opener.OnRightClicked);
		// A case's icon: its tooltip goes through the opener's clock, a click takes it off.
		CaseElementLobby icon = LobbyScene.Button("CaseIcon", opener.transform).gameObject.AddComponent<CaseElementLobby>();
		icon.caseIcon = icon.GetComponent<Image>();
		icon.GetComponent<Button>().onClick.AddListener(icon.OnClick);
		Build.Fill(opener);
		// The progress bar starts empty.
		opener.progress.fillAmount = 0f;
		return opener;
	}

	JourneyGate JourneyGate()
	{
		// The gate is added with Build.Add rather than Panel, so it has no CanvasGroup and is
		// hidden with SetActive(false) at the end instead.
		JourneyGate gate = Build.Add<JourneyGate>("JourneyGate", canvas);
		gate.mainClock = clock;
		gate.messageLine = status;
		gate.maxBagItems = LobbyScene.MaxBagItems;
		gate.fromPrefab = LobbyPrefabs.From;
		gate.toPrefab = LobbyPrefabs.To;
		gate.aSource = gate.gameObject.AddComponent<AudioSource>();
		gate.chargeToggleGraphics = new[] { Build.Add<SpriteRenderer>("ToggleGraphic", gate.transform) };
		gate.eqColor = Color.white;
		gate.chColor = Color.yellow;
		EquipChargeWindow window = Build.Add<EquipChargeWindow>("ChargeWindow", gate.transform);
		gate.chargeWindow = window;
		// This needs clock.inventory, which Make builds before the gate.
		window.inventory = clock.inventory;
		window.rootTransform = window.transform;
		window.chargeButton = LobbyScene.Button("ChargeEquip", window.transform, window.ChargeButtonClick);
		Build.Fill(window);
		// Forward calls ForwardPressed, and ChargeToggle calls OnToggleSwitch.
		LobbyScene.Button("Forward", gate.transform, gate.ForwardPressed);
		LobbyScene.Button("ChargeToggle", gate.transform, gate.OnToggleSwitch);
		Build.Fill(gate);
		gate.gameObject.SetActive(false);
		return gate;
	}
}
