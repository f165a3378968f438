/*
 * Fills a resource tooltip and keeps it beside the mouse. Equipment-mod resources also turn on the
 * usedIn object. In the lobby scene, a stock line shows the Clock inventory's count for the
 * resource. For equipment mods it also adds the first matching travel item, and a total of zero or
 * less turns the line red. Update re-places the tooltip every frame with the same quadrant offsets
 * as the other tooltips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ResourceTooltip : MonoBehaviour
{
    public Text name, description;
    public GameObject usedIn;
    public Text inStock;

    public void SetupTooltip(Resource res)
    {
        name.text = res.GetName();
        description.text = res.GetDescription();
        if (res.specialItem && res.specialType == ResourceSpecialType.equipmentmod)
        {
            // usedIn is only ever switched on here. A tooltip reused for an ordinary resource
            // keeps it visible.
            usedIn.SetActive(true);
        }
        if (SceneManager.GetActiveScene().name == "LobbyScene")
        {
            inStock.gameObject.SetActive(true);
            // The count comes from GetResourceCount, not from a scan of the item list.
            int inStockAmount = GameObject.Find("Clock").GetComponent<Clock>().inventory.GetResourceCount(res.External_id);
            // Only equipment mods add the count carried in travel items.
            if (res.specialItem && res.specialType == ResourceSpecialType.equipmentmod)
            {
                foreach (ItemData data in SaveController.Instance.CurrentInfo.TravelItems)
                {
                    if (data.ItemId == res.External_id && data.Type == Item.ItemType.Resource)
                    {
                        inStockAmount += data.Count;
                        break;
                    }
                }
            }
            inStock.text = Language.Get("resource_tooltip_stock")+" "+inStockAmount;
            if (inStockAmount<=0)
            {
                inStock.color = Color.red;
            }
        }

        UpdateTooltipPos();
    }


    /// <summary>
    /// Waits for the next fixed-update step, then places the tooltip once.
    /// </summary>
    IEnumerator PointerRouine()
    {
        yield return new WaitForFixedUpdate();
        UpdateTooltipPos();
    }

    void UpdateTooltipPos()
    {
        RectTransform tooltipPos = this.transform as RectTransform;

        Canvas canvas = GetComponentInParent<Canvas>();

        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, (Vector2)Input.mousePosition, canvas.worldCamera, out pos);

        Vector3 myPos = new Vector3(pos.x, pos.y, 0);

        int downIdentation = 30;
        int upIdentation = 85;

        // Same quadrant rule as the other tooltips. On the right half, the tooltip shifts left by
        // its width plus 30. Only the upper-left quadrant uses the 85 offset. A mouse on either
        // axis line leaves the tooltip where it was.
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
