/*
 * Fills a gear tooltip with the gear name, its output resource, a count range and the production
 * time. Every frame it refreshes the resource's stock from the Clock inventory, colours the time
 * red while the pile lacks scrap, and moves next to the mouse. SetupTooltip must run before
 * Update, because it sets pile and clock. It calls Update once so the tooltip is filled at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GearTooltip : MonoBehaviour
{
	public Text gearName;
	public Text resName;
	public Image resIcon;
	public Text count;
	public Text time;
	public Text inStock;
	ScrapPile pile;
	int scrapNeeded;
    Clock clock;
	int resID;

	public void SetupTooltip(Gear gr,ScrapPile _pile)
	{
		pile = _pile;
		gearName.text = gr.GetName ();
		Resource res = DataBaseManager.GetElement (gr.OutResourceID, DataType.Resources) as Resource;
		resName.text =res.GetName ();
		scrapNeeded = gr.TimeToGain;

		if (!string.IsNullOrEmpty (res.ImagePath)) {
			resIcon.sprite = Resources.Load<Sprite> (res.ImagePath);
		}

		count.text = gr.MinCount.ToString () + " - " + gr.MaxCount.ToString ();
		time.text = Language.Get ("gear_tooltip_production_time")+" "+gr.TimeToGain.ToString();

		// Looks the Clock up by the object name "Clock".
		clock = GameObject.Find ("Clock").GetComponent<Clock> ();
		resID = res.External_id;
		Update ();
	}


	IEnumerator PointerRouine(){
		yield return new WaitForFixedUpdate ();
		UpdateTooltipPos ();
	}

	void CheckScrap(){
		if (scrapNeeded <= pile.GetScrapCount ()) {
			time.color = Color.white;

		} else {
			time.color = Color.red;
		}
	}

	void UpdateTooltipPos()
	{
		RectTransform rt = this.transform as RectTransform;
		Vector2 result;
		Canvas cnvs = this.GetComponentInParent<Canvas> ();
		RectTransformUtility.ScreenPointToLocalPointInRectangle (cnvs.transform as RectTransform, Input.mousePosition, cnvs.worldCamera, out result);
		Vector3 pos = new Vector3 (result.x, result.y, 0);
		int offs = 30;
		int offsUD = 85;
		// The tooltip is placed by the quadrant of the canvas-local mouse position. For example,
		// at (200, 100) it sits the tooltip width plus 30 to the left and 30 down. A point exactly
		// on an axis leaves the position unchanged.
		if (pos.x > 0 && pos.y > 0) {//1 quad
			rt.localPosition = pos + new Vector3 (-rt.rect.width - offs, -offs, 0);//LU
		} else if (pos.x < 0 && pos.y > 0) { //2
			rt.localPosition = pos + new Vector3 (offsUD, -offsUD, 0); //RU
		} else if (pos.x > 0 && pos.y < 0) { //3
			rt.localPosition = pos + new Vector3 (-rt.rect.width - offs, rt.rect.height + offs, 0); //LD
		} else if (pos.x < 0 && pos.y < 0) { //4
			rt.localPosition = pos + new Vector3 (offs, rt.rect.height + offs, 0); //RD
		}
	}


	void Update(){
		int count = clock.inventory.GetResourceCount (resID);
		this.inStock.text =Language.Get("resource_tooltip_stock") + " " + count;
		if (count <= 0) {
			inStock.color = Color.red;
		} else {
			inStock.color = Color.green;
		}
		CheckScrap ();
		UpdateTooltipPos ();
	}
}
