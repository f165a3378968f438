/*
 * Shows the fist icon red or green and keeps SaveController's vasFist as the inverse of red; Start
 * restores the icon from that flag, and the tooltip item ID changes with the colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class FistScript : MonoBehaviour {
    public Image fistIcon;
    public RolloverTooltip tooltip;
    public Sprite redSprite;
    public Sprite greenSprite;
    // Use this for initialization
    void Start () {
        SwitchFistImage(!SaveController.Instance.CurrentInfo.vasFist);
    }

    public void SwitchFistImage(bool isRed) {
        SaveController.Instance.CurrentInfo.vasFist = !isRed;
        fistIcon.sprite = isRed ? redSprite : greenSprite;
        tooltip.itemID = isRed ? 38 : 142;
    }
	
}
