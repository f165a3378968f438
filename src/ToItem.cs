/*
 * Slot in a JourneyGate item list that shows an item's icon and stack count, plus a battery with
 * the current charge for equipment with more than one use. Clicks and tooltips are routed to the
 * JourneyGate and tooltipcontroller found in parents. Slots filled from saved ItemData subscribe
 * to the equipment's charge event and copy each new charge back into the saved travel items. Slots
 * filled from an Item and a count skip all charge setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToItem : MonoBehaviour
{
	public Text itemCountText;

	public Text chargeText;

	public GameObject batteryRoot;

	public GameObject batteryRed;

	public GameObject counterRoot;

	public GameObject chargeAvaliable;

	public Image itemIcon;

	public Material grayscale;

	[HideInInspector]
	public int itemCount;

	[HideInInspector]
	public Item item;

	/// <summary>
	/// Tracks the equipment's use count: set from saved data, raised by IncreaseChargeLevel and
	/// resynced in OnChargeChanged.
	/// </summary>
	private int chargeLevel;

	public void OnChangeCount()
	{
		itemCountText.text = itemCount.ToString();
	}

	public void AddMore(int value)
	{
		itemCount += value;
		OnChangeCount();
	}

	public void RetrieveItems(int count)
	{
		// A request larger than the stack is ignored entirely rather than taking what is left:
		// with 2 items, RetrieveItems(3) leaves 2.
		if (itemCount >= count)
		{
			itemCount -= count;
			OnChangeCount();
		}
	}

	public int GetCurrentCount()
	{
		return itemCount;
	}

	public void ShowTooltip()
	{
		if (item is Equipment)
		{
			GetComponentInParent<tooltipcontroller>().ShowEquipTooltip(item as Equipment, true);
		}
		else if (item is Resource)
		{
			GetComponentInParent<tooltipcontroller>().ShowResourceTooltip(item as Resource);
		}
	}

	public void HideTooltip()
	{
		GetComponentInParent<tooltipcontroller>().HideTooltip();
	}

	public void DeletePressed()
	{
		// In charge mode only multi-use equipment opens the charge window; otherwise the whole
		// stack goes back to base.
		if (GetComponentInParent<JourneyGate>().chargeMode)
		{
			if (item is Equipment)
			{
				Equipment equipment = item as Equipment;
				if (equipment.MaxUses > 1)
				{
					GetComponentInParent<JourneyGate>().chargeWindow.SetupChargeWindow(equipment);
				}
			}
		}
		else
		{
			GetComponentInParent<JourneyGate>().ReturnToBase(this, itemCount);
		}
		HideTooltip();
	}

	/// <summary>
	/// Copies the new use count into the slot and the first matching saved travel item, so the charge
	/// persists.
	/// Hides the "can charge" marker once full.
	/// </summary>
	private void OnChargeChanged()
	{
		Debug.Log("To charge changed");
		if (!(item is Equipment))
		{
			return;
		}
		Equipment equipment = item as Equipment;
		chargeLevel = equipment.GetUseCount();
		foreach (ItemData travelItem in SaveController.Instance.GetTravelItems())
		{
			if (travelItem.Type == Item.ItemType.Equipment && travelItem.ItemId == item.External_id)
			{
				travelItem.chargeLevel = equipment.GetUseCount();
				break;
			}
		}
		if (equipment.MaxUses == equipment.GetUseCount())
		{
			chargeAvaliable.SetActive(false);
		}
	}

	public void ReturnOne()
	{
		GetComponentInParent<JourneyGate>().ReturnToBase(this, 1);
	}

	public void DisableIfNotEquip()
	{
		if (item is Equipment)
		{
			Equipment equipment = item as Equipment;
			if (equipment.MaxUses > 1)
			{
				chargeAvaliable.SetActive(equipment.GetUseCount() < equipment.MaxUses);
				return;
			}
		}
		// Single-use equipment, resources and other items are greyed out, drawn at half alpha and
		// made unclickable.
		GetComponent<Button>().interactable = false;
		itemIcon.material = grayscale;
		itemIcon.color = new Color(255f, 255f, 255f, 0.5f);
	}

	public void Enable()
	{
		GetComponent<Button>().interactable = true;
		itemIcon.material = null;
		chargeAvaliable.SetActive(false);
		itemIcon.color = new Color(255f, 255f, 255f, 1f);
	}

	public void SetupNewItem(Item it, int count)
	{
		item = it;
		itemCount = count;
		if (!string.IsNullOrEmpty(item.ImagePath))
		{
			itemIcon.sprite = Resources.Load<Sprite>(item.ImagePath);
		}
		OnChangeCount();
	}

	public void IncreaseChargeLevel()
	{
		Equipment equipment = item as Equipment;
		// Adds one use up to MaxUses: with MaxUses 3 and charge 1, two calls reach 3 and further
		// calls change nothing.
		if (equipment.MaxUses > 1 && chargeLevel < equipment.MaxUses)
		{
			chargeLevel++;
			equipment.SetCurrentUses(chargeLevel);
			chargeText.text = chargeLevel.ToString();
			if (batteryRed.activeSelf)
			{
				batteryRed.SetActive(false);
			}
		}
	}

	private void Update()
	{
		// Refreshes the charge label every frame so changes made elsewhere show up. The red
		// battery is hidden once uses exceed zero but is never shown again here.
		if (item is Equipment)
		{
			Equipment equipment = item as Equipment;
			if (equipment.MaxUses > 1)
			{
				chargeText.text = equipment.GetUseCount().ToString();
				if (equipment.GetUseCount() > 0)
				{
					batteryRed.SetActive(false);
				}
			}
		}
	}

	public void SetupNewItem(ItemData it)
	{
		// Looks the item up in the database by id and type; the saved count and charge come from
		// the ItemData.
		item = DataBaseManager.GetElement(it.ItemId, Item.ItemTypeToDataType(it.Type), false) as Item;
		itemCount = it.Count;
		chargeLevel = it.chargeLevel;
		if (item is Equipment)
		{
			Equipment equipment = item as Equipment;
			if (equipment.MaxUses > 1)
			{
				equipment.SetCurrentUses(chargeLevel);
				counterRoot.SetActive(false);
				batteryRoot.SetActive(true);
				if (chargeLevel <= 0)
				{
					batteryRed.SetActive(true);
				}
				chargeText.text = chargeLevel.ToString();
				// Subscribing here lets OnChargeChanged keep the saved charge in step with the
				// equipment.
				equipment.onChargeChanged += OnChargeChanged;
			}
		}
		if (!string.IsNullOrEmpty(item.ImagePath))
		{
			itemIcon.sprite = Resources.Load<Sprite>(item.ImagePath);
		}
		OnChangeCount();
	}
}
