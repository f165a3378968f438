/*
 * Shows a case's name and description in a tooltip that follows the mouse on every Update. The map
 * element's overload reads the raw description field, while the lobby overload calls
 * GetDescription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CaseTooltip : MonoBehaviour {

    public Text name;
    public Text description;

    public void SetupTooltip(CaseElement cs) {
        name.text = cs.caseContent.GetName();
        description.text = cs.caseContent.description;
        UpdateTooltipPos();
    }

    public void SetupTooltip(CaseElementLobby cs) {
        name.text = cs.caseContent.GetName();
        description.text = cs.caseContent.GetDescription();
        UpdateTooltipPos();
    }

    private IEnumerator PointerRouine() {
        yield return new WaitForFixedUpdate();
        UpdateTooltipPos();
    }

    private void UpdateTooltipPos() {
        RectTransform rectTransform = transform as RectTransform;
        Vector2 pos;
        var canvas = GetComponentInParent<Canvas>();

        // Mouse position in the canvas's local space, measured from its pivot; the sign of each
        // axis picks a quadrant below.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out pos);
        Vector3 newTooltipPos = new Vector3(pos.x, pos.y, 0);
        int tooltipOffsetFromMouseXAndY = 30;
        int tooltipOffsetFromMouseXAndYSmall = 85;

        // Offsets move the tooltip toward the pivot side of the mouse. In the upper right it sits
        // left of the mouse by its width plus 30, and 30 below; the upper left uses the larger 85
        // offset. A point exactly on either axis matches no branch and keeps the last position.
        if (newTooltipPos.x > 0 && newTooltipPos.y > 0) {
            rectTransform.localPosition = newTooltipPos + new Vector3(-rectTransform.rect.width - tooltipOffsetFromMouseXAndY, -tooltipOffsetFromMouseXAndY);
        }
        else if (newTooltipPos.x < 0 && newTooltipPos.y > 0) {
            rectTransform.localPosition = newTooltipPos + new Vector3(tooltipOffsetFromMouseXAndYSmall, -tooltipOffsetFromMouseXAndYSmall);
        }
        else if (newTooltipPos.x > 0 && newTooltipPos.y < 0) {
            rectTransform.localPosition = newTooltipPos + new Vector3(-rectTransform.rect.width - tooltipOffsetFromMouseXAndY, rectTransform.rect.height + tooltipOffsetFromMouseXAndY);
        }
        else if (newTooltipPos.x < 0 && newTooltipPos.y < 0) {
            rectTransform.localPosition = newTooltipPos + new Vector3(tooltipOffsetFromMouseXAndY, rectTransform.rect.height + tooltipOffsetFromMouseXAndY);
        }

    }

    void Update() {
        UpdateTooltipPos();
    }
}
