/*
 * Fills and positions a hover tooltip for one ProgramItem. SetupTooltip copies the program's name,
 * output resource, output count and one cost line per resource cost, then runs Update once. Each
 * frame Update checks the main clock's inventory against the program's costs, pulses a not-enough
 * warning while they fall short, and moves the tooltip beside the mouse pointer. Update reads
 * parentItem and bay, which only SetupTooltip sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgramTooltip : MonoBehaviour
{
    public Text programName;
    public Text resName;
    public Image resIcon;
    public Text count;
    public Text notEnough;
    public Transform costHolder;
    public GameObject costLineReference;

    /// <summary>
    /// Time the warning has been pulsing, which drives the sine fade.
    /// </summary>
    private float lackDiodTimer;
    /// <summary>
    /// Warning colour captured in SetupTooltip, so the fade changes only alpha and keeps the RGB.
    /// </summary>
    Color clr;

    ProgramItem parentItem;
    DroidBay bay;

    public void SetupTooltip(ProgramItem progItem)
    {
        var program = progItem.program;
        parentItem = progItem;
        bay = parentItem.GetComponentInParent<DroidBay>();

        if (progItem.craftState == CraftState.lackResources)
        {
            notEnough.gameObject.SetActive(true);
        }

        programName.text = program.GetName();
        Resource resourceItem = DataBaseManager.GetElement(program.OutResourceID, DataType.Resources) as Resource;
        resName.text = resourceItem.GetName();
        if (!string.IsNullOrEmpty(resourceItem.ImagePath))
        {
            resIcon.sprite = Resources.Load<Sprite>(resourceItem.ImagePath);
        }
        count.text = program.OutputCount.ToString();

        foreach (var recPrice in program.GetResourceCost())
        {
            Item res = DataBaseManager.GetElement(recPrice.ResourceId, DataType.Resources) as Item;
            GameObject go = Instantiate(costLineReference);
            go.transform.parent = costHolder;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            ResourceCostLine ln = go.GetComponent<ResourceCostLine>();
            ln.SetupNewItem(res, recPrice.Count);
        }
        // Captures the colour before the first Update changes its alpha.
        clr = notEnough.color;
        Update();
    }

    IEnumerator PointerRouine()
    {
        yield return new WaitForFixedUpdate();
        UpdateTooltipPos();
    }

    void Update()
    {
        if (!bay.mainClock.inventory.CheckResources(parentItem.program.GetResourceCost()))
        {
            notEnough.gameObject.SetActive(true);
            lackDiodTimer += Time.deltaTime;
            // Alpha is |sin(3t)|, repeating about every 1.05 s; at t = 0.5 s it is |sin(1.5)|,
            // about 1.0, so nearly opaque.
            var clrValue = Mathf.Abs(Mathf.Sin(lackDiodTimer * 3f));
            notEnough.color = new Color(clr.r, clr.g, clr.b, clrValue);
        }
        else
        {
            notEnough.gameObject.SetActive(false);
        }

        UpdateTooltipPos();
    }

    void UpdateTooltipPos()
    {
        RectTransform itemTransform = transform as RectTransform;
        Canvas mainCanvas = GetComponentInParent<Canvas>();
        Vector2 position;
        // Converts the pointer to the canvas's local space, relative to its pivot, using the
        // canvas camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(mainCanvas.transform as RectTransform, Input.mousePosition, mainCanvas.worldCamera, out position);
        Vector3 centerPos = new Vector3(position.x, position.y, 0);

        // A pointer exactly on either axis, with x or y equal to 0, matches no branch below and
        // leaves the tooltip where it was.
        int offsetBase = 30;
        int upperLeftOffset = 85;

        // на нижней половинке
        if (centerPos.x > 0 && centerPos.y > 0)
        {
            // Pointer right of and above the pivot: the tooltip moves left by its width plus 30
            // and down by 30. At (200, 150), a 300-wide tooltip lands at (-130, 120).
            itemTransform.localPosition = centerPos + new Vector3(-itemTransform.rect.width - offsetBase, -offsetBase, 0);
        }
        else if (centerPos.x < 0 && centerPos.y > 0)
        {
            // Left of and above the pivot: a fixed 85 offset right and down, independent of the
            // tooltip's size.
            itemTransform.localPosition = centerPos + new Vector3(upperLeftOffset, -upperLeftOffset, 0);
        }
        else if (centerPos.x > 0 && centerPos.y < 0)
        { //на верхней половинке
            // Right of and below the pivot: shifted left by the width plus 30 and raised by the
            // height plus 30.
            itemTransform.localPosition = centerPos + new Vector3(-itemTransform.rect.width - offsetBase, itemTransform.rect.height + offsetBase, 0);
        }
        else if (centerPos.x < 0 && centerPos.y < 0)
        { //на верхней половинке
            // Left of and below the pivot: 30 to the right and raised by the height plus 30.
            itemTransform.localPosition = centerPos + new Vector3(offsetBase, itemTransform.rect.height + offsetBase, 0);
        }
    }
}
