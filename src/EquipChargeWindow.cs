/*
 * Runs a side panel for recharging equipment with a resource from the inventory. SetupChargeWindow
 * fills it for one item, and EnableChargeMode sets the empty nothing-selected state. Both start a
 * 0.6 second slide of rootTransform xOffset units right of startPosition, and CloseWindow slides
 * it back. Update refreshes the button, bar and stock label every frame and advances whichever
 * slide is running. A charge click spends chargeResourceCost of the resource and raises the charge
 * level when there is enough stock and uses remain below MaxUses.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipChargeWindow : MonoBehaviour {

	public Transform rootTransform;

	public Inventory inventory;

	public Text equipName;
	public Image equipIcon;
	public Sprite questMark;

	public Text resourceName;
	public Image resourceIcon;
	public Text resCount;

	public Text stockLabel;
	public Button chargeButton;
	public Text chargeText;

	public Image chargeBar;

	private int stockCount;

	private Equipment equip;

	public Vector3 startPosition;
	private bool openSlide = false;
	private bool closeSlide = false;
	private float slideTimer = 0;
	private float xOffset = 724;

	public void Start(){
	}

	public void SetupChargeWindow(Equipment _equip){
		equip = _equip;
		Resource chargeRes = DataBaseManager.GetElement (_equip.chargeResourceID, DataType.Resources, false) as Resource;
		equipName.text = equip.GetName ();
		equipIcon.sprite = Resources.Load<Sprite> (equip.GetIconPath());
		if (chargeRes != null) {
			resourceName.text = chargeRes.GetName ();
			resourceIcon.sprite = Resources.Load<Sprite> (chargeRes.GetIconPath ());
			resCount.text = _equip.chargeResourceCost.ToString();
		}
		OpenSlide ();
	}

	public void EnableChargeMode(){
		equip = null;
		equipName.text = Language.Get("charge_window_select");
		equipIcon.sprite = questMark;
		resourceIcon.sprite = questMark;
		resourceName.text = Language.Get("charge_window_res_empty");
		resCount.text = "0";
		OpenSlide ();
	}

	public void FastClose(){
		rootTransform.localPosition = startPosition;
	}

	public void CloseWindow(){
		if (!closeSlide && rootTransform.localPosition != startPosition) {
			// Reversing mid-slide starts from the mirrored time so the panel does not jump. For
			// example, 0.2 s into opening (a third of the way out) becomes 0.4 s into closing,
			// which is the same spot.
			slideTimer = openSlide ? 0.6f - slideTimer : 0f;
			openSlide = false;
			closeSlide = true;
		}
	}

	private void OpenSlide(){
		// This is skipped when the panel already sits at the open position or is already opening.
		if (rootTransform.localPosition != startPosition + new Vector3 (xOffset, 0, 0) && !openSlide) {
			slideTimer = closeSlide ? 0.6f - slideTimer : 0f;
			openSlide = true;
			closeSlide = false;
		}
	}

	public void ChargeButtonClick(){
		if (equip.GetUseCount () < equip.MaxUses && inventory.GetResourceCount (equip.chargeResourceID) >= equip.chargeResourceCost) {
			inventory.RemoveItems (equip.chargeResourceID, Item.ItemType.Resource, equip.chargeResourceCost);
			equip.IncreaseChargeLevel ();
		}
	}

	private void UpdateButton(){
		if (equip == null) {
			chargeBar.fillAmount = 0;
			chargeButton.interactable = false;
			chargeText.text = Language.Get("charge_button");
			stockLabel.text = Language.Get ( "charge_inventory_count");
			return;
		}
			
		// Stock is read again every frame so the label and colors follow changes to the inventory.
		stockCount = inventory.GetResourceCount (equip.chargeResourceID);
		stockLabel.text = Language.Get ( "charge_inventory_count") + " " + stockCount.ToString();
		bool canUse = true;
		// For example, 2 of 4 uses fills the bar to 0.5.
		chargeBar.fillAmount = (float)(equip.GetUseCount()) / (float)(equip.MaxUses);
		// Too little stock returns early, so that message wins over the full-charge text.
		if (equip.chargeResourceCost <= stockCount) {
			resCount.color = Color.green;
			canUse = canUse && true;
		} else {
			resCount.color = Color.red;
			chargeButton.interactable = false;
			chargeText.text = Language.Get("charge_button_no_res");
			return;
		}
		if (equip.GetUseCount () < equip.MaxUses) {
			canUse = canUse && true;
			chargeText.text = Language.Get ("charge_button") + " " + equip.GetUseCount () + "/" + equip.MaxUses;
		} else {
			canUse = false;
			chargeText.text = Language.Get("charge_full");
		}

		chargeButton.interactable = canUse;

	}

	public void Update(){
		UpdateButton ();
		if (openSlide) {
			slideTimer += Time.deltaTime;
			if (slideTimer < 0.6f) {
				rootTransform.localPosition = Vector3.Lerp (startPosition, startPosition + new Vector3 (xOffset, 0, 0), slideTimer / 0.6f);
			} else {
				openSlide = false;
				rootTransform.localPosition = startPosition + new Vector3 (xOffset, 0, 0);
				slideTimer = 0;
			}
		}
		if (closeSlide) {
			slideTimer += Time.deltaTime;
			if (slideTimer < 0.6f) {
				rootTransform.localPosition = Vector3.Lerp (startPosition + new Vector3 (xOffset, 0, 0), startPosition, slideTimer / 0.6f);
			} else {
				closeSlide = false;
				rootTransform.localPosition = startPosition;
				slideTimer = 0;
			}
		}
	}
}
