/*
 * Shows one case's icon and passes hover events to the tooltip controller on EventMapController's
 * shared instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaseElement : MonoBehaviour {

    [HideInInspector]
    public Case caseContent;

    public Image caseIcon;

    public void SetupNewItem(Case cs) {
        caseContent = cs;

        // An empty imagePath leaves the existing sprite in place.
        if (!string.IsNullOrEmpty(caseContent.imagePath)) {
            caseIcon.sprite = Resources.Load<Sprite>(caseContent.imagePath);
        }
    }

    public void ShowTooltip() {
        EventMapController.Instance.tooltipController.ShowCaseTooltip(this);
    }

    public void HideTooltip() {
        EventMapController.Instance.tooltipController.HideTooltip();
    }
}
