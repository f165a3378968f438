/*
 * Keeps every inventory cell in one list. That list holds owned-item cells, which are spawned from
 * prefabs under the category holders, and journey-bag shadow cells, which live under shadowHolder.
 * AddItems merges a count into a matching owned cell or creates a new one, routes it to a holder
 * by item kind, flags new equipment and raises OnItemAdd. RemoveItems and CheckItem take from the
 * owned cell first and cover any shortfall from the saved travel items. The tab handlers and
 * SetVisible flash new-item markers only once the equipment page is shown, and OnItemClick fills
 * the detail panel with recipe costs and effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Holds the bag's item cells, both owned items and journey-bag shadows, and answers count and cost
/// queries against them (cost queries against the owned cells) plus the saved travel items.
/// </summary>
public class Inventory : MonoBehaviour {

	/// <summary>
	/// Lookups match a cell on External_id plus Type, and the first matching cell in list order
	/// wins. Shadow cells carry journeyBagShadow set to true and are skipped by the ownership
	/// checks.
	/// </summary>
	private List<InventoryItem> itemList = new List<InventoryItem>();

	public Clock mainClock;

	/// <summary>
	/// Turned on by AddItems whenever a new equipment or gadget cell is added, and turned off by
	/// ShowNewItems.
	/// </summary>
	public GameObject notificationDiod;

	public Text selectedName;
	public Text selectedDescr;
	public Image selectedIcon;

	public Transform effectHolder;
	public GameObject effectLineRef;

	public Transform costHolder;
	public GameObject costRoot;
	public GameObject costItemRef;
	public GameObject specItemRef;

	public GameObject noEquipment;

	public Transform WeaponHolder;
	public Transform NadeHolder;
	public Transform ConsumHolder;
	public Transform GadgetHolder;

	public GameObject WeaponCategory;
	public GameObject NadeCategory;
	public GameObject ConsumCategory;
	public GameObject GadgetCategory;

	public Transform ResourceHolder;
	public Transform SpecialHolder;
		
	public Text characterInt;
	public Text characterFriend;
	public Text characterAgr;
	

	public GameObject ItemPrefab;
	public GameObject specItemPrefab;

	private Color[] backgroundColors;
	/// <summary>
	/// ColorChanger increments this before reading, so from the initial 0 the first call returns
	/// magenta, then yellow, then cyan.
	/// </summary>
	private int colorIndex = 0;

	public int batteryResourceID = 0;

	public TabClickScript resourceTab;
	public TabClickScript equipTab;

	public GameObject equipRoot;
	public GameObject resourceRoot;

	/// <summary>
	/// Set by AddItems for new equipment. The flash waits until the equipment page is actually
	/// visible, through either ClickEquipTab or SetVisible(true) while that tab is current.
	/// </summary>
	private bool hasNewEquip = false;

	private InventoryTab currentTab;

	public Transform shadowHolder;

	public void ClickResourceTab ()
	{
		// Returns early when the page is already shown, so both tab buttons toggle exactly once
		// per real switch and stay in step with each other.
		if (!resourceRoot.activeSelf) {
			// Moving the tab to last sibling draws it above the other tab.
			resourceTab.transform.SetAsLastSibling ();
			resourceTab.Switch ();
			equipTab.Switch ();
			
			resourceRoot.SetActive (true);
			equipRoot.SetActive (false);
			currentTab = InventoryTab.resourceTab;
		}

	}

	public void ClickEquipTab ()
	{
		if (!equipRoot.activeSelf) {
			equipTab.transform.SetAsLastSibling ();
			resourceTab.Switch ();
			equipTab.Switch ();
			equipRoot.SetActive (true);
			resourceRoot.SetActive (false);
			currentTab = InventoryTab.equipTab;
			// Equipment added while another page was open is flashed the first time this page
			// opens.
			if (hasNewEquip) {
				ShowNewItems ();
			}

		}
	}

	public event OnItemChange OnItemAdd;
	public event OnItemChange OnItemRetrieve;

	/// <summary>
	/// Rebuilds the detail panel from scratch. The old cost and effect lines are destroyed, and
	/// then every recipe matching the item's External_id and data type appends one line per
	/// resource price, plus one more for knowledge cost when that cost is above zero.
	/// </summary>
	public void OnItemClick (Item it)
	{

		foreach (var item in costHolder.GetComponentsInChildren<CostItem>()) {
			Destroy (item.gameObject);
		}

		foreach (var item in effectHolder.GetComponentsInChildren<TooltipLine>()) {
			Destroy (item.gameObject);
		}

		selectedName.text = it.GetName ();
		selectedDescr.text = it.GetDescription ();
		selectedIcon.sprite = Resources.Load<Sprite> (it.ImagePath);

		bool hasReciepe = false;

		// More than one recipe can match; all their cost lines go into the same holder.
		foreach (Reciepe reciep in DataBaseManager.GetElements(DataType.Reciepe)) {
			if (reciep.ItemID == it.External_id && Item.ItemTypeToDataType (it.Type) == reciep.ItType) {
				
				hasReciepe = true;
				
				List<ReciepePrice> resCost = reciep.GetResourceCost ();
				foreach (ReciepePrice value in resCost) {
					GameObject costItemInst; 
					Resource res = DataBaseManager.GetElement (value.ResourceId, DataType.Resources, false) as Resource;
					// Character special resources use the special cost prefab, and every other
					// resource uses the plain one.
					if (res.specialItem && res.specialType == ResourceSpecialType.character)
						costItemInst = Instantiate (specItemRef);
					else
						costItemInst = Instantiate (costItemRef);
					costItemInst.transform.parent = costHolder.transform;
					costItemInst.transform.localScale = Vector3.one;
					
					CostItem ci = costItemInst.GetComponent<CostItem> ();
					
					// Only resource cost lines hide the unactive marker; the knowledge line keeps
					// whatever state its prefab has.
					ci.unactive.SetActive (false);
					ci.SetupNewItem (value);
				}
				
				if (reciep.KnowledgeCost > 0) {
					GameObject costItemInst = Instantiate (costItemRef);
					costItemInst.transform.parent = costHolder.transform;
					costItemInst.transform.localScale = Vector3.one;
					
					CostItem ci = costItemInst.GetComponent<CostItem> ();
					ci.SetupNewItem (reciep.KnowledgeCost);
				}
			}
		}
		// With no matching recipe, the whole cost panel is hidden.
		costHolder.gameObject.SetActive (hasReciepe);
		
		// Effect lines are listed only for Equipment; other item kinds leave the effect holder
		// empty.
		if (it is Equipment) {
			Equipment equip = it as Equipment;
			foreach (ActiveEffect eff in equip.GetActiveEffects()) {
				GameObject effI = Instantiate (effectLineRef);
				effI.transform.parent = effectHolder;
				effI.transform.SetAsLastSibling ();
				
				effI.transform.localScale = Vector3.one;
				
				TooltipLine tl = effI.GetComponent<TooltipLine> ();
				tl.OnCreate (eff);
			}
		}
		
		
	}

	/// <summary>
	/// Shadow cells are not filtered here, so the first Resource cell with this id answers, whether
	/// shadow or owned. Returns 0 when there is no match.
	/// </summary>
	public int GetResourceCount(int resID)
	{
		for (int i = 0; i < itemList.Count; i++) {
			if(resID == itemList[i].item.External_id && itemList[i].item.Type == Item.ItemType.Resource)
			{
				return itemList[i].itemCount;
			}
		}

		return 0;
	}

	void Awake()
	{
		backgroundColors = new Color[]{ Color.cyan, Color.magenta, Color.yellow };
		
	}

	private void Start()
	{
	}

	/// <summary>
	/// A shadow with the same id and type absorbs the count; otherwise a new cell is created under
	/// shadowHolder. Shadows raise no OnItemAdd event and do not touch the categories or the
	/// new-item flag.
	/// </summary>
	public void AddJourneybagShadow(ItemData item)
	{
		foreach (var inventoryItem in itemList) {
			if (inventoryItem.journeyBagShadow && inventoryItem.item.External_id == item.ItemId && inventoryItem.item.Type == item.Type)
			{
				// Only the field changes here; shadow cells never refresh their count label.
				inventoryItem.itemCount+=item.Count;
				return;
			}
		}
		GameObject itemInst = Instantiate (ItemPrefab);
		itemInst.transform.parent = shadowHolder;
		itemInst.transform.localPosition = Vector3.zero;
		
		InventoryItem ii = itemInst.GetComponent<InventoryItem> ();
		ii.SetupNewItem (item);
		itemList.Add (ii);
	}

	/// <summary>
	/// Hides through the CanvasGroup rather than deactivating the GameObject, so this component and
	/// its coroutines keep running while it is invisible.
	/// </summary>
	public void SetVisible(bool st)
	{

		if (st && currentTab == InventoryTab.equipTab) 
		{
			if(hasNewEquip)
			{
				ShowNewItems();
			}
		}

		GetComponent<CanvasGroup>().alpha = st ? 1 : 0;
		GetComponent<CanvasGroup>().blocksRaycasts = st;

	}

	Color ColorChanger()
	{
		colorIndex = (colorIndex + 1) % 3;
		return backgroundColors[colorIndex];
	}

	/// <summary>
	/// Returns a fresh ItemData snapshot of the owned cells only; shadows are left out.
	/// </summary>
	public List<ItemData> GetItemList()
	{
		List<ItemData> retList = new List<ItemData> ();
		foreach (InventoryItem val in itemList) {
			if(!val.journeyBagShadow)
				retList.Add(new ItemData(val.item,val.itemCount));
		}
		return retList;
	}

	/// <summary>
	/// Returns the live list itself, so any change a caller makes to it changes the inventory.
	/// </summary>
	public List<InventoryItem> GetAllItems ()
	{
		return itemList;
	}


	/// <summary>
	/// Destroys owned and shadow cells alike. The category headers, hasNewEquip and the
	/// notification marker are left as they were.
	/// </summary>
	public void ClearInventory()
	{
		foreach(InventoryItem ii in itemList)
		{
			Destroy(ii.gameObject);
		}
		itemList.Clear ();
	}

	/// <summary>
	/// Flashes each flagged cell once and clears its flag, so a cell is never flashed twice.
	/// </summary>
	void ShowNewItems()
	{
		foreach(InventoryItem ii in itemList)
		{
			if(ii.isNewItem)
			{
				ii.diod.FlankNewItem();
				ii.isNewItem = false;
			}
		}

		hasNewEquip = false;
		notificationDiod.SetActive (false);
	}

	/// <summary>
	/// Removes only the first matching shadow cell, and removes it whole whatever its count.
	/// </summary>
	public void DeleteShadow (Item it)
	{
		for (int i = 0; i < itemList.Count; i++) {
			if (itemList [i].journeyBagShadow && itemList [i].item.External_id == it.External_id &&itemList[i].item.Type == it.Type) {
				Destroy (itemList [i].gameObject);
				itemList.RemoveAt (i);
				break;
			}
		}
	}

	public void AddItems(Item it, int count)
	{

		// A zero or negative count is ignored and raises no event.
		if (count <= 0)
			return;

		// Shadow cells are skipped, so an item that exists only as a shadow gets its own cell.
		foreach (var existing in itemList) {
			if(!existing.journeyBagShadow && existing.item.External_id == it.External_id && existing.item.Type == it.Type)
			{
				existing.AddMoreItems(count);
				if(OnItemAdd != null)
				{
					OnItemAdd(this, new ItemChangeEventArgs(it,count));
				}
				return;
			}
		}

		// Character special resources get the special prefab and go to SpecialHolder, keeping
		// their default cellType.
		bool isSpecItem = false;

		if (it is Resource) {
			Resource res = it as Resource;
			if(res.specialItem && res.specialType == ResourceSpecialType.character){
				isSpecItem = true;
			}
		}

		GameObject itemInst;
		if(isSpecItem)
			itemInst = Instantiate (specItemPrefab);
		else
			itemInst = Instantiate (ItemPrefab);

		
		InventoryItem ii = itemInst.GetComponent<InventoryItem> ();
		// A special resource that is neither a character nor a gadget, or an item that is neither
		// Resource nor Equipment, gets no holder here and keeps its default cellType.
		if(it is Resource)
		{
			Resource res = it as Resource;
			if(res.specialItem)
			{
				if(res.specialType == ResourceSpecialType.character)
					itemInst.transform.parent = SpecialHolder ;
				else if(res.specialType == ResourceSpecialType.gadget)
				{
					itemInst.transform.parent = GadgetHolder;
					ii.cellType = InventoryCellType.gadget;
					ii.isNewItem = true;
				}
			}
			else
			{
				itemInst.transform.parent = ResourceHolder;	
				ii.cellType = InventoryCellType.resource;
			}
		}
		else if(it is Equipment)
		{
			Equipment eq = it as Equipment;
			if(eq.EquipType == EquipmentType.heal)
			{
				itemInst.transform.parent = ConsumHolder;
				ii.cellType = InventoryCellType.consum;
				ii.isNewItem = true;
			}
			else if(eq.EquipType == EquipmentType.grenade)
			{
				ii.cellType = InventoryCellType.nade;
				itemInst.transform.parent = NadeHolder;
				ii.isNewItem = true;
			}
			else
			{
				ii.cellType = InventoryCellType.weapon;
				itemInst.transform.parent = WeaponHolder;
				ii.isNewItem = true;
			}
		}


		// Only gadget, consumable, grenade and weapon cells are flagged, so ordinary resources
		// never light the marker.
		if(ii.isNewItem)
		{
			hasNewEquip = true;
			if(!notificationDiod.activeSelf)
			{
				notificationDiod.SetActive(true);
			}
		}


		// Assigning transform.parent keeps world scale, so the local scale is reset to match the
		// holder.
		itemInst.transform.localScale = Vector3.one;
		ii.SetupNewItem (it, count);
		itemList.Add (ii);
		// The new cell is already a child, so the category headers can be refreshed immediately.
		UpdateCategories ();

		if(OnItemAdd != null)
		{
			OnItemAdd(this, new ItemChangeEventArgs(it,count));
		}
	}

	/// <summary>
	/// Each category header is shown only while its holder has children, and the "no equipment"
	/// object is shown only when all four holders are empty.
	/// </summary>
	void UpdateCategories ()
	{
		if (WeaponHolder.childCount == 0 && NadeHolder.childCount == 0 && ConsumHolder.childCount == 0 && GadgetHolder.childCount == 0) {
			noEquipment.SetActive (true);
		}else{
			noEquipment.SetActive (false);
		}

		WeaponCategory.SetActive (WeaponHolder.childCount != 0);
		NadeCategory.SetActive (NadeHolder.childCount != 0);
		ConsumCategory.SetActive (ConsumHolder.childCount != 0);
		GadgetCategory.SetActive (GadgetHolder.childCount != 0);
	}

	/// <summary>
	/// Adds three cases through the clock's case opener and 10 of every resource that is not marked
	/// invisible.
	/// </summary>
	public void TestAddBatteries()
	{
		mainClock.caseOpener.AddCase (3);

		foreach (var item in DataBaseManager.GetElements(DataType.Resources)) {
			Resource r = item as Resource;
			if(!r.invisible)
				AddItems(r ,10);
		}

	}

	/// <summary>
	/// Worked example: the owned cell has 3 and 5 are requested. With 4 in travel items, 3 + 4
	/// &gt;= 5, so the cell is destroyed, the event reports 3, and 2 are retrieved from travel
	/// items. With only 1 in travel items, the method returns false and removes nothing.
	/// </summary>
	public bool RemoveItems(int itemID , Item.ItemType itemType, int count)
	{
		for (int i = 0; i < itemList.Count; i++) {
			InventoryItem ii = itemList[i];
			if(!ii.journeyBagShadow && ii.item.External_id == itemID && ii.item.Type == itemType)
			{
				bool isSpecItem = false;
				
				if (ii.item is Resource) {
					Resource res = ii.item as Resource;
					if(res.specialItem && res.specialType == ResourceSpecialType.character){
						isSpecItem = true;
					}
				}
				// Character special cells are never deducted from. The loop moves on and can end
				// in the travel-item search below.
				if(!isSpecItem)
				{
					if(ii.itemCount > count)
					{
						ii.RetrieveItems(count);
						if(OnItemRetrieve != null)
						{
							OnItemRetrieve(this, new ItemChangeEventArgs(ii.item,count));
						}
						return true;
					}
					else if(ii.itemCount == count)
					{
						itemList.RemoveAt(i);
						Destroy(ii.gameObject);

						// Destroy takes effect at the end of the frame, so an immediate childCount
						// would still include this cell; the refresh is delayed instead.
						StartCoroutine(WaitAndUpdateCategories());
						if(OnItemRetrieve != null)
						{
							OnItemRetrieve(this, new ItemChangeEventArgs(ii.item,count));
						}
						return true;

					}
					else
					{
						int filledCount = ii.itemCount;		
						// Only the first travel entry with the same id and type is considered,
						// whether it succeeds or fails.
						foreach(ItemData val in SaveController.Instance.CurrentInfo.TravelItems)
						{
							if(val.ItemId == ii.item.External_id && val.Type == ii.item.Type)
							{
								if(filledCount + val.Count >= count){
									itemList.RemoveAt(i);
									Destroy(ii.gameObject);
									
									StartCoroutine(WaitAndUpdateCategories());
									if(OnItemRetrieve != null)
									{
										OnItemRetrieve(this, new ItemChangeEventArgs(ii.item,filledCount));
									}
									SaveController.Instance.RetrieveTravelItem(new ItemData(itemID, itemType, count - filledCount));
									return true;
								}
								else
								{
									return false;
								}
							}
						}
					}
				}
			}
		}

		// Reached when no owned cell handled the request, so the travel items alone must cover the
		// full count.
		foreach (var val in SaveController.Instance.CurrentInfo.TravelItems) {
			if(val.ItemId == itemID && val.Type == itemType)
			{
				if(val.Count >= count){
					SaveController.Instance.RetrieveTravelItem(new ItemData(itemID, itemType, count));
					return true;
				}else{
					return false;
				}
			}
		}


		return false;
	}

	System.Collections.IEnumerator WaitAndUpdateCategories ()
	{
		yield return new WaitForSeconds (0.2f);
		UpdateCategories ();
	}

	/// <summary>
	/// Checks the whole set first, so nothing is removed unless every entry is available. isEquip
	/// then chooses Equipment or Resource for each removal.
	/// </summary>
	public bool RemoveResourceSet (List<ReciepePrice> _cost)
	{
		if (!CheckResources (_cost)) {
			return false;
		}
		foreach (ReciepePrice val in _cost) {
			Item.ItemType type = val.isEquip ? Item.ItemType.Equipment : Item.ItemType.Resource;
			RemoveItems (val.ResourceId, type, val.Count);
		}
		return true;
	}

	/// <summary>
	/// Unlike CheckItem, this ignores travel items. It fails when there is no owned Resource cell
	/// or when any matching cell holds fewer than count; for example, 4 held against 5 requested
	/// gives false.
	/// </summary>
	public bool CheckResource(int resID, int count){
		bool hasNoRes = true;
		for (int i = 0; i < itemList.Count; i++) {
			if(!itemList[i].journeyBagShadow && resID == itemList[i].item.External_id && itemList[i].item.Type == Item.ItemType.Resource)
			{
				hasNoRes = false;
				if(itemList[i].itemCount < count){
					return false;
				}
			}
		}
		if(hasNoRes)
			return false;
		return true;
	}

	/// <summary>
	/// Mirrors RemoveItems without changing anything. The first owned match decides on its own when
	/// it has enough, and otherwise its count plus the first matching travel entry must reach
	/// count.
	/// </summary>
	public bool CheckItem(int itemID, Item.ItemType typ, int count)
	{
		for (int i = 0; i < itemList.Count; i++) {
			if(!itemList[i].journeyBagShadow && itemID == itemList[i].item.External_id && itemList[i].item.Type == typ)
			{
				if(itemList [i].itemCount < count) {
					
					int filledCount = itemList [i].itemCount;
					foreach (ItemData val in SaveController.Instance.CurrentInfo.TravelItems) {
						if (val.ItemId == itemID && val.Type == typ) {
							if (filledCount + val.Count >= count) { 
								return true; 
							}else{
								return false;
							}
						}
					}
					return false;
				}else{
					return true;
				}
			}
		}

		// With no owned cell, the travel entry alone must cover the count; the method returns
		// false when there is no entry.
		foreach (ItemData iv in SaveController.Instance.CurrentInfo.TravelItems) {
			if(iv.ItemId == itemID && iv.Type == typ) {
				return iv.Count >= count;
			}
		}

		return false;

	}

	/// <summary>
	/// Because of &amp;=, every entry is evaluated, and an empty list returns true. Each entry is
	/// checked against the full stock on its own, so two entries for the same id are not added
	/// together.
	/// </summary>
	public bool CheckResources(List<ReciepePrice> _cost)
	{
		bool retBool = true;
		foreach (ReciepePrice val in _cost) {
			retBool &= CheckItem(val.ResourceId, val.isEquip ? Item.ItemType.Equipment : Item.ItemType.Resource,val.Count);
		}
		return retBool;
	}
}
