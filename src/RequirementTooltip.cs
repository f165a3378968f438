/*
 * Shows a resource's name and icon in a tooltip that follows the mouse. SetupTooltip fills the
 * fields and places the tooltip once, and Update re-places it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequirementTooltip : MonoBehaviour
{
    public Text name;
    public Image icon;

    public void SetupTooltip(Resource res)
    {
        name.text = res.GetName();
        icon.sprite = Resources.Load<Sprite>(res.ImagePath);

        UpdateTooltipPos();
    }

    void UpdateTooltipPos()
    {
        RectTransform tooltipPos = this.transform as RectTransform;

        Canvas canvas = GetComponentInParent<Canvas>();

        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out pos);

        Vector3 myPos = new Vector3(pos.x, pos.y, 0);

        // 30 is the gap used on the right and lower halves. 85 is used only for the upper-left
        // quadrant, where the tooltip sits down and to the right of the cursor.
        int downIdentation = 30;
        int upIdentation = 85;

        // Example in the lower-left quadrant: with the mouse at (-100, -50) and a height of 120,
        // the tooltip goes to (-70, 100). On either axis line, no branch applies and the tooltip
        // does not move.
        if (myPos.x > 0 && myPos.y > 0)
            tooltipPos.localPosition = myPos + new Vector3(-tooltipPos.rect.width - downIdentation, -downIdentation, 0);
        else if (myPos.x < 0 && myPos.y > 0)
            tooltipPos.localPosition = myPos + new Vector3(upIdentation, -upIdentation, 0);
        else if (myPos.x > 0 && myPos.y < 0)
            tooltipPos.localPosition = myPos + new Vector3(-tooltipPos.rect.width - downIdentation, +tooltipPos.rect.height + downIdentation, 0);
        else if (myPos.x < 0 && myPos.y < 0)
            tooltipPos.localPosition = myPos + new Vector3(downIdentation, +tooltipPos.rect.height + downIdentation, 0);
    }

    private void Update()
    {
        UpdateTooltipPos();
    }
}
