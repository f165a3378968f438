/*
 * Shows one gear inside a ScrapPile, greyed out until the pile's scrap count reaches the gear's
 * TimeToGain. Selecting it first hides every other element's approve button, then swaps its own
 * icon for an approve button, so only one is shown at a time. SetupNewGear must run before Update,
 * because _pile is set there.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearElement : MonoBehaviour
{
	public Material grayscale;
	public Image gearIcon;
	public GameObject selected;
	public Gear gear;
	bool isActive = false;
	ScrapPile _pile;
	public GameObject approveButton;

	public void SetupNewGear(Gear gr){
		gear = gr;
		_pile = GetComponentInParent<ScrapPile> ();
		if (!string.IsNullOrEmpty (gr.ImagePath)) {
			gearIcon.sprite= Resources.Load<Sprite>(gr.ImagePath);
		}

	}

	public void OnGearClick(){
		GetComponentInParent<ScrapPile> ().OnGearClicked (gear,isActive);
	}

	public void HideApproveButton(){
		HideTooltip ();
		approveButton.gameObject.SetActive (false);
		this.gearIcon.gameObject.SetActive (true);
	}

	public void ShowApproveButton()
	{
		foreach (GearElement i in _pile.GetGearElementList()) {
			i.HideApproveButton ();
		}
		ShowTooltip ();
		approveButton.gameObject.SetActive (true);
		this.gearIcon.gameObject.SetActive (false);


	}
	void Update(){
		// For example, with TimeToGain 5 the icon stays grey at 4 scrap and turns full colour at
		// 5.
		if (_pile.GetScrapCount () >= gear.TimeToGain) {
			gearIcon.material = null;
			gearIcon.color = new Color (255,255,255,1);
		} else {
			gearIcon.material = grayscale;
			gearIcon.color = new Color (255,255,255,0.5f);
		}
	}
	public void ShowTooltip(){
		GetComponentInParent<ScrapPile> ().mainClock.tooltipController.ShowGearTooltip (gear,GetComponentInParent<ScrapPile>());
	}

	public void HideTooltip(){
		GetComponentInParent<ScrapPile> ().mainClock.tooltipController.HideTooltip ();
	}
}
