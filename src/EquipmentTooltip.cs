/*
 * Shows a tooltip for a piece of equipment and moves it with the mouse every frame. The Equipment
 * overload shows stock only in the lobby scene, summing the Clock object's inventory and the
 * save's travel items, and shows charges if asked. The EquipElement overload shows that element's
 * own use count and cooldown state. Both add one effect line per active effect and then place the
 * tooltip at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EquipmentTooltip : MonoBehaviour {

	public Text name;
	public Text description;
	public Text usedIn;
	public Transform effectHolder;
	public GameObject effectLineRef;
	public Transform[] bottomObjects;

	public GameObject chargeRoot;
	public Text chargeText;

	public Color positive;
	public Color negative;

	public GameObject coolDownRoot;
	public Text cooldownText;

	public Image icon;

	public Text inStock;

	public void SetupTooltip(Equipment eq, bool showCharge = false ){

		name.text = eq.GetName ();
		description.text = eq.GetDescription ();
		LoadEffects (eq);

		if (icon != null) {
			icon.sprite = Resources.Load<Sprite> (eq.ImagePath);
		}


		switch(eq.EquipType){
		case EquipmentType.heal:
			usedIn.text = "Используется в путешествии и в бою";
			break;
		default:
			usedIn.text = "Используется в бою";
			break;
		}

		// Stock is shown only in the lobby, and never for the item with External_id 38.
		if (SceneManager.GetActiveScene ().name == "LobbyScene" && eq.External_id != 38) {
			inStock.gameObject.SetActive (true);
			int totalCount = 0;
			List<ItemData> situationEq = GameObject.Find ("Clock").GetComponent<Clock> ().inventory.GetItemList ();
			// Each loop stops at its first match, so each source adds at most one entry. For
			// example, 2 in the Clock inventory plus 3 in travel items shows 5.
			foreach (ItemData data in situationEq) {
				if (data.ItemId == eq.External_id && data.Type == Item.ItemType.Equipment) {
					totalCount += data.Count;
					break;
				}
			}
			foreach (ItemData data in SaveController.Instance.CurrentInfo.TravelItems) {
				if (data.ItemId == eq.External_id && data.Type == Item.ItemType.Equipment) {
					totalCount += data.Count;
					break;
				}
			}
			inStock.text = Language.Get ("resource_tooltip_stock") + " " + totalCount;
			// Red marks an empty stock.
			if (totalCount <= 0) {
				inStock.color = Color.red;
			}

			if (showCharge) {
				// Charges are shown only when asked and only for items with more than one use.
				if (eq.MaxUses > 1) {
					chargeRoot.SetActive (true);
					chargeText.text = Language.Get ("equip_tooltip_charge_left") + " " + eq.GetUseCount () + "/" + eq.MaxUses;
				}
			}
		}

		UpdateTooltipPos ();
	}

	public void SetupTooltip(EquipElement eq){
		name.text = eq.Equipment.GetName ();
		description.text = eq.Equipment.GetDescription ();
		LoadEffects (eq.Equipment);
		switch(eq.Equipment.EquipType){
		case EquipmentType.heal:
			usedIn.text = Language.Get("equip_tooltip_used_in_battle_and_journey");
			break;
		default:
			usedIn.text = Language.Get("equip_tooltip_used_in_battle");
			break;
		}

		if (eq.Equipment.MaxUses > 1) {
			chargeRoot.SetActive (true);
			chargeText.text = Language.Get("equip_tooltip_charge_left") + " " + eq.usesCount + "/" + eq.Equipment.MaxUses;
		}

		if (eq.Equipment.Cooldown > 0) {
			coolDownRoot.SetActive (true);
			// A positive stepsToReuse means the item is still waiting, shown as remaining over
			// total in the negative color. Otherwise the full cooldown length is shown in the
			// positive color.
			if (eq.stepsToReuse > 0) {
				cooldownText.text = Language.Get("equip_tooltip_turns_delay") + " " + eq.stepsToReuse + "/" + eq.Equipment.Cooldown;
				cooldownText.color = negative;
			} else {
				cooldownText.text = Language.Get("equip_tooltip_cooldown") + " " + eq.Equipment.Cooldown;
				cooldownText.color = positive;
			}
		}

		UpdateTooltipPos ();
	}

	private IEnumerator PointerRouine() {
		yield return new WaitForFixedUpdate ();
		UpdateTooltipPos ();
	}

	private void LoadEffects(Equipment eq){
		foreach (ActiveEffect eff in eq.GetActiveEffects()) {
			GameObject temp = GameObject.Instantiate (effectLineRef);
			temp.transform.parent = effectHolder;
			temp.transform.localScale = Vector3.one;
			TooltipLine tl = temp.GetComponent<TooltipLine> ();
			tl.OnCreate (eff);
		}

		// Each bottom object is moved to the last sibling slot in array order, which keeps it
		// after the new lines when they share a parent.
		for(int i = 0; i< bottomObjects.Length; i++){
			bottomObjects [i].SetAsLastSibling ();
		}
	}

	private void UpdateTooltipPos(){
		//выставляем правильную позицию тултипа
		RectTransform tr = (RectTransform)transform;
		Vector2 localPosition;
		Canvas canvas = GetComponentInParent<Canvas>();
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out localPosition);
		// hold position in temp variable
		Vector3 tempPos = new Vector3(localPosition.x, localPosition.y, 0.0f);
		int distance = 30;
		int extraSpacing = 85;
		// The quadrant placement matches the ending tooltip, with offsets held in distance and
		// extraSpacing. Top-left moves the box 85 right and 85 down.
		if ( tempPos.x > 0 && tempPos.y > 0) {
			transform.localPosition = tempPos + new Vector3 (-tr.rect.width - distance, -distance, 0);
		}
		else if(tempPos.x < 0 && tempPos.y > 0){
			transform.localPosition = tempPos + new Vector3 (extraSpacing, -extraSpacing, 0);
		}
		else if(tempPos.x > 0 && tempPos.y < 0){
			transform.localPosition = tempPos + new Vector3 (-tr.rect.width - distance, tr.rect.height + distance, 0);
		}
		else if(tempPos.x < 0 && tempPos.y < 0){
			transform.localPosition = tempPos + new Vector3 (distance, tr.rect.height + distance, 0);
		}
	}

	void Update(){
		UpdateTooltipPos ();
	}
}
