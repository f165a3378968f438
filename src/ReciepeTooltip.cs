/*
 * Fills a recipe tooltip with the name and description of the recipe's item and keeps the tooltip
 * beside the mouse. In the lobby scene, equipment with at most one use and equipment-mod resources
 * also get a stock line. That line adds the first matching entry from the Clock object's inventory
 * to the first matching entry in the save's travel items. A total of zero or less is drawn in red.
 * Update re-places the tooltip every frame, and SetupTooltip calls it once so the tooltip is
 * placed before the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ReciepeTooltip : MonoBehaviour
{
    public Text name, description, inStock;

    public void SetupTooltip(Reciepe rec)
    {
        // The element is looked up by id and data type. It supplies the name and description for
        // every recipe kind.
        IDataBase element = DataBaseManager.GetElement(rec.ItemID, rec.ItType);

        name.text = element.GetName();
        description.text = element.GetDescription();

        if (SceneManager.GetActiveScene().name == "LobbyScene")
        {
            if (rec.ItType == DataType.Equipment)
            {
                Equipment equipment = DataBaseManager.GetElement(rec.ItemID, DataType.Equipment) as Equipment;

                // Only equipment with MaxUses of 1 or less gets a stock count. For other equipment
                // the stock line is left as it was.
                if (equipment.MaxUses <= 1)
                {
                    inStock.gameObject.SetActive(true);
                    int inStockAmount = 0;
                    List<ItemData> inventoryItems = GameObject.Find("Clock").GetComponent<Clock>().inventory.GetItemList();
                    // The break makes only the first matching inventory entry count. For example,
                    // two stacks of 3 and 2 with the same id add just 3.
                    foreach(ItemData data in inventoryItems)
                    {
                        if (data.ItemId == equipment.External_id && data.Type == Item.ItemType.Equipment)
                        {
                            inStockAmount+=data.Count;
                            break;
                        }
                    }
                    // Travel items are added on top, so the total covers both the stored items and
                    // the items carried on the journey.
                    foreach (ItemData data in SaveController.Instance.CurrentInfo.TravelItems)
                    {
                        if (data.ItemId == equipment.External_id && data.Type == Item.ItemType.Equipment)
                        {
                            inStockAmount += data.Count;
                            break;
                        }
                    }
                    inStock.text = Language.Get("resource_tooltip_stock") + " " + inStockAmount;
                    if (inStockAmount<=0)
                    {
                        // The colour is only ever set to red here. Nothing in this class sets it
                        // back when a later call finds stock.
                        inStock.color = Color.red;
                    }
                }
            }
            if (rec.ItType == DataType.Resources)
            {
                Resource resource = DataBaseManager.GetElement(rec.ItemID, DataType.Resources) as Resource;
                if (resource.specialItem && resource.specialType == ResourceSpecialType.equipmentmod)
                {
                    inStock.gameObject.SetActive(true);
                    int inStockAmount = 0;
                    List<ItemData> inventoryItems = GameObject.Find("Clock").GetComponent<Clock>().inventory.GetItemList();
                    foreach (ItemData data in inventoryItems)
                    {
                        if (data.ItemId == resource.External_id && data.Type == Item.ItemType.Resource)
                        {
                            inStockAmount += data.Count;
                            break;
                        }
                    }
                    foreach (ItemData data in SaveController.Instance.CurrentInfo.TravelItems)
                    {
                        if (data.ItemId == resource.External_id && data.Type == Item.ItemType.Resource)
                        {
                            inStockAmount += data.Count;
                            break;
                        }
                    }
                    inStock.text = Language.Get("resource_tooltip_stock") + " " + inStockAmount;
                    if (inStockAmount <= 0)
                    {
                        inStock.color = Color.red;
                    }
                }
            }

        }

        Update();
    }

    void Update()
    {
        RectTransform tooltipPos = this.transform as RectTransform;

        Canvas canvas = GetComponentInParent<Canvas>();

        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out pos);

        Vector3 myPos = new Vector3(pos.x, pos.y, 0);

        // The offset is chosen by the quadrant of the mouse relative to the canvas pivot. On the
        // right half, the tooltip shifts left by its width plus 30. On the lower half, it rises by
        // its height plus 30. For example, with the mouse at (200, 100) and a width of 300, the
        // tooltip goes to (-130, 70). When x or y is exactly 0, no branch matches and the position
        // stays unchanged.
        if (myPos.x > 0 && myPos.y > 0)
            tooltipPos.localPosition = myPos + new Vector3(-tooltipPos.rect.width - 30, -30, 0);
        else if (myPos.x < 0 && myPos.y > 0)
            tooltipPos.localPosition = myPos + new Vector3(85, -85, 0);
        else if (myPos.x > 0 && myPos.y < 0)
            tooltipPos.localPosition = myPos + new Vector3(-tooltipPos.rect.width - 30, +tooltipPos.rect.height + 30, 0);
        else if (myPos.x < 0 && myPos.y < 0)
            tooltipPos.localPosition = myPos + new Vector3(30, +tooltipPos.rect.height + 30, 0);
    }
}
