/*
 * Shows one entry of a price. The entry is either an item looked up from a ReciepePrice, with its
 * icon and required count, or a plain knowledge amount. SetState marks whether the entry is
 * affordable: it tints the count, toggles the unactive overlay and swaps the icon's material to
 * grayscale. Tooltip requests go to a tooltipcontroller in a parent and are chosen by the item's
 * kind.
 */
using UnityEngine;
using UnityEngine.UI;

public class CostItem : MonoBehaviour {

    public Text count;
    public Image icon;
    public Image counterBack;
    public GameObject unactive;

    public Material grayscaleMaterial;

    public Item resource;

    public int cnt;

    public Color enoughCountColor;
    public Color lessCountColor;

    private bool isKnowledge;

    public bool IsKnowledge()
    {
        return isKnowledge;
    }

    public void SetupNewItem(ReciepePrice prc)
    {
        // Looked up in the equipment or the resources table depending on isEquip. The ImagePath
        // read below needs this lookup to return an Item.
        resource = DataBaseManager.GetElement(prc.ResourceId, prc.isEquip ? DataType.Equipment : DataType.Resources, false) as Item;

        cnt = prc.Count;

        count.text = prc.Count.ToString();

        if (!string.IsNullOrEmpty(resource.ImagePath))
        {
            icon.sprite = Resources.Load<Sprite>(resource.ImagePath);
        }

        // Only resources with one of the four external ids below change the counter background;
        // any other id keeps the existing sprite.
        if (counterBack != null && resource is Resource)
        {
            switch (resource.External_id)
            {
                case 172:
                    counterBack.sprite = Resources.Load<Sprite>("icons/lobbyicons/strengh_counter");
                    break;

                case 173:
                    counterBack.sprite = Resources.Load<Sprite>("icons/lobbyicons/cunning_counter");
                    break;

                case 174:
                    counterBack.sprite = Resources.Load<Sprite>("icons/lobbyicons/clever_counter");
                    break;

                case 175:
                    counterBack.sprite = Resources.Load<Sprite>("icons/lobbyicons/frendly_counter");
                    break;
            }
        }
    }

    public void ShowTooltip()
    {
        // Items that are neither Equipment nor Resource show no tooltip, and neither do knowledge
        // entries, which have no resource.
        if (resource is Equipment)
        {
            GetComponentInParent<tooltipcontroller>().ShowEquipTooltip(resource as Equipment, false);
        }
        else if (resource is Resource)
        {
            GetComponentInParent<tooltipcontroller>().ShowResourceTooltip(resource as Resource);
        }
    }

    public void HideTooltip()
    {
        GetComponentInParent<tooltipcontroller>().HideTooltip();
    }

    /// <summary>
    /// Knowledge entries leave resource and icon untouched and only set the count text.
    /// </summary>
    public void SetupNewItem(int knowledge)
    {
        isKnowledge = true;
        cnt = knowledge;


        count.text = cnt.ToString();
    }

    /// <summary>
    /// Passing true means enough is available: normal count color, overlay hidden and the default
    /// icon material.
    /// </summary>
    public void SetState(bool st)
    {
        count.color = st ? enoughCountColor : lessCountColor;

        unactive.SetActive(!st);

        if (st)
        {
            icon.material = null;
        }
        else
        {
            icon.material = grayscaleMaterial;
        }
    }
}
