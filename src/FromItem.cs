/*
 * Drives one item slot in a gate window: it shows an item's icon and count, and for equipment with
 * more than one use it shows a battery with a charge level instead of a counter. A slot is filled
 * by either SetupNewItem overload, the ItemData one looking the item up in DataBaseManager. Clicks
 * go to the parent JourneyGate, and tooltips go through the parent tooltipcontroller. Charge
 * changes on the slot's equipment are copied into the matching equipment in the main clock's
 * inventory through the onChargeChanged subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class FromItem : MonoBehaviour
{
	public Text itemCountText;
	public Text chargeText;
	public GameObject chargeAvaliable;
	public GameObject batteryRoot;
	public GameObject batteryRed;
	public GameObject counterRoot;
	public Image itemIcon;
	public Material grayscale;

	[HideInInspector]
	public int itemCount = 0;
	[HideInInspector]
	public Item item;

	/// <summary>
	/// Only the ItemData overload of SetupNewItem and IncreaseChargeLevel change this, and both
	/// push it into the equipment with SetCurrentUses.
	/// </summary>
	int chargeLevel = 0;


	//WINDOW (Gate, etc)
	public void OnChangeCount(){
		itemCountText.text = itemCount.ToString();
	}

	public void AddMore(int value){
		itemCount += value;
		OnChangeCount();
	}

	/// <summary>
	/// Multi-use equipment stays clickable and only toggles its charge marker, for example on at 1
	/// of 3 uses and off at 3 of 3. Any other item is disabled and greyed out at half alpha.
	/// </summary>
	public void DisableIfNotEquip(){ 


		if (item is Equipment) {
			Equipment eq = item as Equipment;
			if (eq.MaxUses > 1) {
				chargeAvaliable.SetActive (eq.GetUseCount () < eq.MaxUses);
				return;
			}
		}

		GetComponent<Button> ().interactable = false;
		itemIcon.material = grayscale;
		itemIcon.color = new Color (255,255,255,0.5f);
	}

	/// <summary>
	/// Undoes DisableIfNotEquip and also hides the charge marker.
	/// </summary>
	public void Enable(){
		GetComponent<Button> ().interactable = true;
		itemIcon.material = null;
		chargeAvaliable.SetActive (false);
		itemIcon.color = new Color (255,255,255,1);
	}

	public void RetrieveItems(int value){
		itemCount -= value;
		OnChangeCount();
	}

	public int GetCurrentCount(){
		return itemCount;
	}

	/// <summary>
	/// In charge mode only multi-use equipment reacts, by opening the charge window, and other
	/// items do nothing. Otherwise the whole stack is handed to MoveToPlayer.
	/// </summary>
	public void MoveOne(){
		HideTooltip ();
		if (GetComponentInParent<JourneyGate> ().chargeMode) {
			if (item is Equipment) {
				Equipment eq = item as Equipment;
				if (eq.MaxUses > 1)
				{
					GetComponentInParent<JourneyGate>().chargeWindow.SetupChargeWindow(eq);
				}
			}

		} else {
			GetComponentInParent<JourneyGate> ().MoveToPlayer (this, itemCount);
		}
	}

	public void ShowTooltip(){
		if (item is Equipment) {
			GetComponentInParent<tooltipcontroller> ().ShowEquipTooltip (item as Equipment, true);
		} else if (item is Resource) {
			GetComponentInParent<tooltipcontroller> ().ShowResourceTooltip (item as Resource);
		}
	}

	/// <summary>
	/// The red battery is only hidden here, once the use count is above zero. Only the ItemData
	/// overload of SetupNewItem shows it.
	/// </summary>
	void Update(){
		if (item is Equipment) {
			if ((item as Equipment).MaxUses > 1) {
				chargeText.text = (item as Equipment).GetUseCount ().ToString ();
				if((item as Equipment).GetUseCount ()>0)
				{
					this.batteryRed.gameObject.SetActive(false);
				}
			}
		}
	}


	public void HideTooltip(){
		GetComponentInParent<tooltipcontroller> ().HideTooltip ();
	}
		


	public void SetupNewItem(Item it,int count){
		item = it;
		itemCount = count;

		if (!string.IsNullOrEmpty (item.ImagePath)) {
			itemIcon.sprite= Resources.Load<Sprite>(item.ImagePath);
		}

		OnChangeCount ();
	}

	/// <summary>
	/// Stops at MaxUses: with MaxUses 3 and a level of 2, one call raises it to 3, and further
	/// calls change nothing.
	/// </summary>
	public void IncreaseChargeLevel(){
		Equipment eq = item as Equipment;
		if (eq.MaxUses>1 && chargeLevel < eq.MaxUses){
			chargeLevel++;
			eq.SetCurrentUses(this.chargeLevel);
			this.chargeText.text = chargeLevel.ToString();
			if(this.batteryRed.activeSelf)
				this.batteryRed.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Copies the use count to the first inventory equipment with the same External_id, then hides
	/// the marker once the equipment is fully charged.
	/// </summary>
	private void OnChargeChanged(){
		
		Debug.Log ("From charge changed");
		if (this.item is Equipment) {
			Equipment eq = this.item as Equipment;
			foreach (InventoryItem i in GetComponentInParent<JourneyGate>().mainClock.inventory.GetAllItems()) {
				if (i.item.Type == Item.ItemType.Equipment) {
					if (i.item.External_id == this.item.External_id) {
						Equipment target = i.item as Equipment;
						target.SetCurrentUses (eq.GetUseCount ());
						break;
					}

				}

			}
			if (eq.MaxUses == eq.GetUseCount())
				chargeAvaliable.SetActive(false);
				

		}



	}

	/// <summary>
	/// Only multi-use equipment swaps the counter for the battery and subscribes OnChargeChanged.
	/// The red battery appears when the stored charge is zero or less.
	/// </summary>
	public void SetupNewItem(ItemData it){
		item = DataBaseManager.GetElement (it.ItemId,Item.ItemTypeToDataType(it.Type)) as Item;
		itemCount = it.Count;
		chargeLevel = it.chargeLevel;

		if(item is Equipment)
		{
			Equipment eq = item as Equipment;
			if(eq.MaxUses > 1)
			{
				eq.SetCurrentUses(this.chargeLevel);
				this.counterRoot.gameObject.SetActive(false);
				this.batteryRoot.gameObject.SetActive(true);
				if(this.chargeLevel<=0)
					this.batteryRed.gameObject.SetActive(true);
				this.chargeText.text = this.chargeLevel.ToString();
				eq.onChargeChanged +=OnChargeChanged;
			}
		}

		if (!string.IsNullOrEmpty (item.ImagePath)) {
			itemIcon.sprite= Resources.Load<Sprite>(item.ImagePath);
		}

		OnChangeCount ();
	}


}
