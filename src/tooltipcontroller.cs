/*
 * Keeps at most one tooltip alive. Every Show method first calls HideTooltip, then instantiates a
 * prefab, stores its RectTransform in curTooltip and sets it up. Item tooltips are parented to the
 * enclosing Canvas, drawn on top, reset to unit scale at the center, and then filled through the
 * component on the prefab. Stat tooltips carry no data. They are parented to fixed anchors, and
 * isEnemy chooses between the enemy and player anchor. HideTooltip and DestroyTooltip act the same
 * way, and a second call to either does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class tooltipcontroller : MonoBehaviour {

	/// <summary>
	/// Prefabs for the stat tooltips. They are placed at the anchors below and receive no item
	/// data.
	/// </summary>
	public GameObject hpTooltip;
	public GameObject armorTooltip;
	public GameObject shieldTooltip;
	public GameObject scrapTooltip;
	public GameObject gadgetTooltip;
	public GameObject equipTuultip;

	/// <summary>
	/// Prefabs for item tooltips. Each root needs the matching tooltip component, because the Show
	/// methods call GetComponent and use the result directly.
	/// </summary>
	public GameObject equipTooltipReference;
	public GameObject resTooltipReference;
	public GameObject caseTooltipReference;
	public GameObject requirementTooltipReference;
	public GameObject gearTooltipReference;
	public GameObject programTooltipReference;
	public GameObject reciepeTooltipReference;
	public GameObject effectTooltipReference;

	/// <summary>
	/// Enemy-side anchors, chosen when isEnemy is true.
	/// </summary>
	public RectTransform hpEanchor;
	public RectTransform arEanchor;
	public RectTransform shEanchor;


	/// <summary>
	/// Player-side anchors for health, armor and shield, and the only anchors for scrap, equipment
	/// and gadget.
	/// </summary>
	public RectTransform hpPanchor;
	public RectTransform arPanchor;
	public RectTransform shPanchor;
	public RectTransform scrapAnchor;
	public RectTransform eqAnchor;
	public RectTransform gadAnchor;

	/// <summary>
	/// The one tooltip currently shown, or null when none is shown.
	/// </summary>
	RectTransform curTooltip;
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// showCharge is passed straight to EquipmentTooltip.SetupTooltip and defaults to false.
	/// </summary>
	public void ShowEquipTooltip(Equipment eq,bool showCharge=false)
	{
		// Hiding first destroys the previous tooltip before curTooltip is overwritten. Without
		// this, the old object would stay on screen with nothing referencing it.
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(equipTooltipReference);
		// The explicit cast throws InvalidCastException if the prefab root has no RectTransform.
		curTooltip = (RectTransform)tempTooltip.transform;
		// Reparenting to the enclosing Canvas takes the tooltip out of this object's layout. With
		// no Canvas above, GetComponentInParent returns null and this line throws.
		tempTooltip.transform.parent = GetComponentInParent<Canvas>().transform;
		// As the last sibling, the tooltip renders above the other children of the Canvas.
		tempTooltip.transform.SetAsLastSibling();
		// Setting transform.parent keeps the world transform, so scale and local position are
		// reset afterwards.
		tempTooltip.transform.localScale = Vector3.one;
		tempTooltip.transform.localPosition = Vector2.zero;
		EquipmentTooltip ttip = tempTooltip.GetComponent<EquipmentTooltip>();
		ttip.SetupTooltip(eq,showCharge);
	}

	public void ShowReciepeTooltip(Reciepe rec)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(reciepeTooltipReference);
		curTooltip = (RectTransform)tempTooltip.transform;
		tempTooltip.transform.parent = GetComponentInParent<Canvas>().transform;
		tempTooltip.transform.SetAsLastSibling();
		tempTooltip.transform.localScale = Vector3.one;
		tempTooltip.transform.localPosition = Vector2.zero;
		ReciepeTooltip ttip = tempTooltip.GetComponent<ReciepeTooltip>();
		ttip.SetupTooltip(rec);
	}

	/// <summary>
	/// dur is forwarded unchanged to ActiveEffectTooltip.SetupNewItem.
	/// </summary>
	public void ShowEffectTooltip(ActiveEffect ef,int dur)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(effectTooltipReference);
		curTooltip = (RectTransform)tempTooltip.transform;
		tempTooltip.transform.parent = GetComponentInParent<Canvas>().transform;
		tempTooltip.transform.SetAsLastSibling();
		tempTooltip.transform.localScale = Vector3.one;
		tempTooltip.transform.localPosition = Vector2.zero;
		ActiveEffectTooltip ttip = tempTooltip.GetComponent<ActiveEffectTooltip>();
		ttip.SetupNewItem(ef,dur);
	}

	/// <summary>
	/// The ScrapPile is passed to GearTooltip together with the gear.
	/// </summary>
	public void ShowGearTooltip(Gear gear,ScrapPile _pl)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(gearTooltipReference);
		curTooltip = (RectTransform)tempTooltip.transform;
		tempTooltip.transform.parent = GetComponentInParent<Canvas>().transform;
		tempTooltip.transform.SetAsLastSibling();
		tempTooltip.transform.localScale = Vector3.one;
		tempTooltip.transform.localPosition = Vector2.zero;
		GearTooltip ttip = tempTooltip.GetComponent<GearTooltip>();
		ttip.SetupTooltip(gear,_pl);
	}

	public void ShowProgramTooltip(ProgramItem prog)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(programTooltipReference);
		curTooltip = (RectTransform)tempTooltip.transform;
		tempTooltip.transform.parent = GetComponentInParent<Canvas>().transform;
		tempTooltip.transform.SetAsLastSibling();
		tempTooltip.transform.localScale = Vector3.one;
		tempTooltip.transform.localPosition = Vector2.zero;
		ProgramTooltip ttip = tempTooltip.GetComponent<ProgramTooltip>();
		ttip.SetupTooltip(prog);
	}

	/// <summary>
	/// Overload for an EquipElement. It uses the same prefab but has no showCharge option.
	/// </summary>
	public void ShowEquipTooltip(EquipElement eq)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(equipTooltipReference);
		curTooltip = (RectTransform)tempTooltip.transform;
		tempTooltip.transform.parent = GetComponentInParent<Canvas>().transform;
		tempTooltip.transform.SetAsLastSibling();
		tempTooltip.transform.localScale = Vector3.one;
		tempTooltip.transform.localPosition = Vector2.zero;
		EquipmentTooltip ttip = tempTooltip.GetComponent<EquipmentTooltip>();
		ttip.SetupTooltip(eq);
	}

	/// <summary>
	/// Lobby and regular case elements share caseTooltipReference; only the SetupTooltip overload
	/// differs.
	/// </summary>
	public void ShowCaseTooltip(CaseElementLobby cs)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(caseTooltipReference);
		curTooltip = (RectTransform)tempTooltip.transform;
		tempTooltip.transform.parent = GetComponentInParent<Canvas>().transform;
		tempTooltip.transform.SetAsLastSibling();
		tempTooltip.transform.localScale = Vector3.one;
		tempTooltip.transform.localPosition = Vector2.zero;
		CaseTooltip ttip = tempTooltip.GetComponent<CaseTooltip>();
		ttip.SetupTooltip(cs);
	}


	public void ShowCaseTooltip(CaseElement cs)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(caseTooltipReference);
		curTooltip = (RectTransform)tempTooltip.transform;
		tempTooltip.transform.parent = GetComponentInParent<Canvas>().transform;
		tempTooltip.transform.SetAsLastSibling();
		tempTooltip.transform.localScale = Vector3.one;
		tempTooltip.transform.localPosition = Vector2.zero;
		CaseTooltip ttip = tempTooltip.GetComponent<CaseTooltip>();
		ttip.SetupTooltip(cs);
	}

	/// <summary>
	/// Unity destroys the object at the end of the frame. Clearing curTooltip right away keeps
	/// later calls from destroying it again.
	/// </summary>
	public void HideTooltip()
	{
		if(curTooltip!=null)
		{
			Destroy(curTooltip.gameObject);
			curTooltip = null;
		}
	}

	public void ShowResourceTooltip(Resource res)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(resTooltipReference);
		curTooltip = (RectTransform)tempTooltip.transform;
		tempTooltip.transform.parent = GetComponentInParent<Canvas>().transform;
		tempTooltip.transform.SetAsLastSibling();
		tempTooltip.transform.localScale = Vector3.one;
		tempTooltip.transform.localPosition = Vector2.zero;
		ResourceTooltip ttip = tempTooltip.GetComponent<ResourceTooltip>();
		ttip.SetupTooltip(res);
	}


	/// <summary>
	/// Follows the same flow as ShowResourceTooltip, but with the requirement prefab and the
	/// RequirementTooltip component.
	/// </summary>
	public void ShowRequirementTooltip(Resource res)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(requirementTooltipReference);
		curTooltip = (RectTransform)tempTooltip.transform;
		tempTooltip.transform.parent = GetComponentInParent<Canvas>().transform;
		tempTooltip.transform.SetAsLastSibling();
		tempTooltip.transform.localScale = Vector3.one;
		tempTooltip.transform.localPosition = Vector2.zero;
		RequirementTooltip ttip = tempTooltip.GetComponent<RequirementTooltip>();
		ttip.SetupTooltip(res);
	}

	/// <summary>
	/// Stat tooltips skip the Canvas lookup. They are parented to an anchor and centered on it.
	/// </summary>
	public void ShowHealthTooltip(bool isEnemy)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(hpTooltip);
		curTooltip = (RectTransform)tempTooltip.transform;
		// isEnemy true gives hpEanchor; false gives hpPanchor.
		curTooltip.parent = isEnemy ? hpEanchor : hpPanchor;
		curTooltip.localScale = Vector3.one;
		curTooltip.localPosition = Vector3.zero;
		curTooltip.SetAsLastSibling();
	}

	/// <summary>
	/// Scrap has only one anchor, so no side is chosen.
	/// </summary>
	public void ShowScrapTooltip()
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(scrapTooltip);
		curTooltip = (RectTransform)tempTooltip.transform;
		curTooltip.parent = scrapAnchor;
		curTooltip.localScale = Vector3.one;
		curTooltip.localPosition = Vector3.zero;
		curTooltip.SetAsLastSibling();
	}

	public void ShowGadgetTooltip()
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(gadgetTooltip);
		curTooltip = (RectTransform)tempTooltip.transform;
		curTooltip.parent = gadAnchor;
		curTooltip.localScale = Vector3.one;
		curTooltip.localPosition = Vector3.zero;
		curTooltip.SetAsLastSibling();
	}
	/// <summary>
	/// Unlike the equipment overloads above, this one takes no item. It shows the equipTuultip stat
	/// prefab at eqAnchor.
	/// </summary>
	public void ShowEquipTooltip()
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(equipTuultip);
		curTooltip = (RectTransform)tempTooltip.transform;
		curTooltip.parent = eqAnchor;
		curTooltip.localScale = Vector3.one;
		curTooltip.localPosition = Vector3.zero;
		curTooltip.SetAsLastSibling();
	}

	/// <summary>
	/// Picks shEanchor for the enemy and shPanchor for the player.
	/// </summary>
	public void ShowSheildTooltip(bool isEnemy)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(shieldTooltip);
		curTooltip = (RectTransform)tempTooltip.transform;
		curTooltip.parent = isEnemy ? shEanchor : shPanchor;
		curTooltip.localScale = Vector3.one;
		curTooltip.localPosition = Vector3.zero;
		curTooltip.SetAsLastSibling();
	}

	/// <summary>
	/// Picks arEanchor for the enemy and arPanchor for the player.
	/// </summary>
	public void ShowArmorTooltip(bool isEnemy)
	{
		HideTooltip();
		GameObject tempTooltip = GameObject.Instantiate(armorTooltip);
		curTooltip = (RectTransform)tempTooltip.transform;
		curTooltip.parent = isEnemy ? arEanchor : arPanchor;
		curTooltip.localScale = Vector3.one;
		curTooltip.localPosition = Vector3.zero;
		curTooltip.SetAsLastSibling();
	}

	/// <summary>
	/// Has the same effect as HideTooltip.
	/// </summary>
	public void DestroyTooltip()
	{
		if(curTooltip!=null)
		{
			Destroy(curTooltip.gameObject);
			curTooltip = null;
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
