/*
 * A single inventory cell that holds an Item with a count, or a Case. It shows the icon and count,
 * sends hover to the parent tooltipcontroller, and sends clicks to the parent Inventory's detail
 * panel. The SetupNewItem overload that is called decides the cell's mode: counted item, icon-only
 * item, case, or journey-bag shadow.
 */
using System;
using UnityEngine.UI;
using UnityEngine;


public class InventoryItem : MonoBehaviour {

	public Text itemCountText;
	public Image itemIcon;
	public Image counterBack;
	
	public NewItemLight diod;

	/// <summary>
	/// AddMoreItems and RetrieveItems keep the label in sync with this field; writing the field
	/// directly leaves the label stale.
	/// </summary>
	[HideInInspector]
	public int itemCount;
	[HideInInspector]
	public Item item;
	[HideInInspector]
	public bool isNewItem = false;

	[HideInInspector]
	public InventoryCellType cellType;

	/// <summary>
	/// Set only by the ItemData setup; Inventory skips these cells when checking or removing owned
	/// items.
	/// </summary>
	public bool journeyBagShadow = false;

	bool isCase;
	Case curCase;

	public void OnChangeCount(int newCount)
	{
		itemCountText.text = newCount.ToString();
	}

	public void AddMoreItems(int count)
	{
		itemCount+= count;
		OnChangeCount(itemCount);
	} 

	public void SetType(Item.ItemType tp)
	{
		
	}
	
	public void RetrieveItems(int count)
	{
		itemCount-= count;
		OnChangeCount(itemCount);
	} 

	public int GetCount()
	{
		return itemCount;
	}
	
	/// <summary>
	/// Case cells, and items that are neither Equipment nor Resource, show no tooltip.
	/// </summary>
	public void ShowTooltip()
	{
		if (!isCase){
			if (item is Equipment)
			{
				GetComponentInParent<tooltipcontroller> ().ShowEquipTooltip (item as Equipment, false);
			}
			else if (item is Resource)
			{
				GetComponentInParent<tooltipcontroller> ().ShowResourceTooltip (item as Resource);
			}
		}
		else{
			
		}
	}
	
	public void HideTooltip()
	{
		GetComponentInParent<tooltipcontroller> ().HideTooltip ();
	}
	
	/// <summary>
	/// Hides the tooltip first. A cell without an Inventory parent still hides the tooltip but
	/// fills no panel.
	/// </summary>
	public void OnItemClick()
	{
		HideTooltip ();
		Inventory inv = GetComponentInParent<Inventory> ();
		if (inv != null) {
			inv.OnItemClick(this.item);
		}
	}
	
	
	/// <summary>
	/// Icon-only mode hides the count label and its background and leaves itemCount untouched.
	/// </summary>
	public void SetupNewItem (string imagePath, Item it)
	{
		item = it;
		
		isCase = false;
		if (counterBack != null) {
			counterBack.gameObject.SetActive (false);
		}
		itemCountText.gameObject.SetActive (false);
		if (!String.IsNullOrEmpty (imagePath)) {
			itemIcon.sprite = Resources.Load<Sprite> (imagePath);
		}
	}

	public void SetupNewItem (Case cs)
	{
		isCase = true;

		curCase = cs;

		if (counterBack != null) {
			counterBack.gameObject.SetActive (false);
		}
		itemCountText.gameObject.SetActive (false);
		if (!String.IsNullOrEmpty (cs.imagePath)) {
			itemIcon.sprite = Resources.Load<Sprite> (cs.imagePath);
		}
	}

	/// <summary>
	/// Shadow setup resolves the item by id through DataBaseManager and does not touch the icon or
	/// the label.
	/// </summary>
	public void SetupNewItem (ItemData dat)
	{
		item = DataBaseManager.GetElement (dat.ItemId, Item.ItemTypeToDataType (dat.Type), false) as Item;
		itemCount = dat.Count;
		journeyBagShadow = true;
	}

	/// <summary>
	/// Counted mode shows the count and loads the icon only when the image path is non-empty.
	/// </summary>
	public void SetupNewItem (Item it, int count)
	{
		item = it;
		itemCount = count;
		OnChangeCount (itemCount);
		
		if (!String.IsNullOrEmpty (it.ImagePath)) {
			itemIcon.sprite = Resources.Load<Sprite> (it.ImagePath);
		}
		
		// Only resources in cells whose prefab has a counter background swap its sprite.
		if (counterBack != null && it is Resource) {
			Resource res = it as Resource;
			switch (res.External_id) {
			case 172:
				counterBack.sprite = Resources.Load<Sprite> ("icons/lobbyicons/strengh_counter");
				break;
			case 173:
				counterBack.sprite = Resources.Load<Sprite> ("icons/lobbyicons/cunning_counter");
				break;
			case 174:
				counterBack.sprite = Resources.Load<Sprite> ("icons/lobbyicons/clever_counter");
				break;
			case 175:
				counterBack.sprite = Resources.Load<Sprite> ("icons/lobbyicons/frendly_counter");
				break;
			}
		}
	}
}
