/*
 * Looks up the item for the configured id and type and asks the tooltip controller to show an
 * equipment or resource tooltip for it. If no controller is assigned, it searches the parents for
 * one. HideTooltip uses whichever controller is already set.
 */
using UnityEngine;

public class RolloverTooltip : MonoBehaviour
{
    public int itemID;
    public Item.ItemType type;
    public tooltipcontroller tController;

    public void ShowTooltip()
    {
        Item item = DataBaseManager.GetElement(itemID, Item.ItemTypeToDataType(type)) as Item;

        if (tController==null)
        {
            tController = GetComponentInParent<tooltipcontroller>();
        }

        if (item is Equipment)
        {
            tController.ShowEquipTooltip(item as Equipment, false);
        }
        if (item is Resource)
        {
            tController.ShowResourceTooltip(item as Resource);
        }
    }

    public void HideTooltip()
    {
        tController.HideTooltip();
    }
}
