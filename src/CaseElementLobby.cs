/*
 * Lobby version of a case icon; it reaches the tooltip controller through the parent CaseOpener's
 * mainClock.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaseElementLobby : MonoBehaviour {

    [HideInInspector]
    public Case caseContent;

    public Image caseIcon;

    public void SetupNewItem(Case cs) {
        caseContent = cs;

        if (!string.IsNullOrEmpty(caseContent.imagePath)) {
            caseIcon.sprite = Resources.Load<Sprite>(caseContent.imagePath);
        }
    }

    public void ShowTooltip() {
        GetComponentInParent<CaseOpener>().mainClock.tooltipController.ShowCaseTooltip(this);
    }

    public void HideTooltip() {
        GetComponentInParent<CaseOpener>().mainClock.tooltipController.HideTooltip();
    }

    /// <summary>
    /// Hides the tooltip first so it does not stay on screen after this element is destroyed.
    /// </summary>
    public void OnClick() {
        HideTooltip();
        Destroy(this.gameObject);
    }
}
