/*
 * Represents one recipe button in a workbench or generator list. It holds the Reciepe loaded from
 * DataBaseManager and a REC_STATE of locked, unlocked or crafted. SetupNewItem fills the name,
 * icon and craftable flag. SetState and UpdateUnlockedState then decide whether the button is
 * interactable, visible or marked crafted, and clicks go to the parent Workbrench. A static helper
 * builds a description string for any database item by its DataType.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ReciepeItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Text ResourceName;
    public GameObject selectedIndicator;
    public Image itemIcon;
    public GameObject craftedStatus;
    [HideInInspector]
    public bool avaliableToCraft = true;
    public int reciepeID = -1;
    /// <summary>
    /// Set to true only for Equipment or Resources outputs, by SetupNewItem(Reciepe); while it is
    /// true, MarkReciepeCrafted changes nothing.
    /// </summary>
    bool craftable;
    public GameObject availGlow;
    public Button button;

    private REC_STATE _state;
    public Reciepe reciepe;

    public REC_STATE GetUnlockedState()
    {
        return _state;
    }

    public void SetState(REC_STATE st)
    {
        _state = st;
        switch (_state)
        {
            // LOCKED leaves the button's interactable flag as it is.
            case REC_STATE.LOCKED:
                break;
            case REC_STATE.UNLOCKED:
                button.interactable = true;
                break;
            case REC_STATE.CRAFTED:
                // MarkReciepeCrafted only acts on non-craftable recipes, but _state is already
                // CRAFTED here either way.
                MarkReciepeCrafted();
                button.interactable = true;
                break;
        }
    }

    public bool UpdateUnlockedState(List<int> unlockedReciepes, bool showLocked)
    {
        // Only locked recipes are evaluated again; any other state counts as open and returns
        // true.
        if (_state == REC_STATE.LOCKED)
        {
            bool open = true;
            // Every ID in UnlockRequirement must be in the list, so an empty requirement opens the
            // recipe. With requirement {3, 7} and list {3}, the recipe stays locked and false is
            // returned.
            foreach (int id in reciepe.UnlockRequirement)
            {
                if (!unlockedReciepes.Contains(id))
                {
                    avaliableToCraft = false;
                    open = false;
                }
            }
            if (open == true)
            {
                avaliableToCraft = true;
                SetState(REC_STATE.UNLOCKED);
                // Only generator recipes are shown on unlock; a workbench recipe's visibility
                // stays as it was.
                if (reciepe.reciepeHolder == RECIEPE_HOLDER.Generator)
                {
                    gameObject.SetActive(true);
                }
            }
            else if(!showLocked)
            {
                // Still locked: the item is hidden unless showLocked asks for locked recipes to be
                // displayed.
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
            return open;
        }
        return true;
    }

    public void ShowRequirement()
    {
        if (GetUnlockedState() == REC_STATE.LOCKED)
        {
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowRequirement();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        HideRequirement();
    }

    public void HideRequirement()
    {
    }

    public void ShowTooltip()
    {
        // Needs a tooltipcontroller among the parents.
        GetComponentInParent<tooltipcontroller>().ShowReciepeTooltip(reciepe);
    }

    public void HideTooltip()
    {
        GetComponentInParent<tooltipcontroller>().HideTooltip();
    }

    public void SetupNewItem()
    {
        // Loads by the reciepeID field, so that field must already be set. Unlike the other
        // overload, it sets no icon or craftable flag and always shows craftedStatus.
        reciepe = DataBaseManager.GetElement(reciepeID, DataType.Reciepe) as Reciepe;
        var it = DataBaseManager.GetElement(reciepe.ItemID, reciepe.ItType);
        if (ResourceName != null)
        {
            ResourceName.text = it.GetName();
        }
        craftedStatus.SetActive(true);
    }

    public void SetupNewItem(Reciepe _rec)
    {
        reciepe = _rec;
        reciepeID = _rec.ReciepeId;
        var it = DataBaseManager.GetElement(reciepe.ItemID, reciepe.ItType);
        if (ResourceName != null)
        {
            ResourceName.text = it.GetName();
        }

        // Keeps the prefab's icon when the item has no icon path.
        if (!string.IsNullOrEmpty(it.GetIconPath()))
        {
            itemIcon.sprite = Resources.Load<Sprite>(it.GetIconPath());
        }

        if (reciepe.ItType == DataType.Equipment || reciepe.ItType == DataType.Resources)
        {
            craftable = true;
        }
    }

    public void OnReciepeClick()
    {
        HideTooltip();
        // Hides the tooltip, then hands this item to SelectReciepe on the Workbrench that must be
        // among the parents.
        Workbrench bench = GetComponentInParent<Workbrench>();
        bench.SelectReciepe(this);
    }

    public void SetSelectedState(bool st)
    {
        // The selection indicator applies only to workbench recipes; generator recipes ignore it.
        if (reciepe.reciepeHolder == RECIEPE_HOLDER.Workbrench)
        {
            selectedIndicator.SetActive(st);
        }
    }

    public void MarkReciepeCrafted()
    {
        if (!craftable)
        {
            gameObject.SetActive(true);
            // Workbench recipes show the crafted marker; generator recipes hide it, along with
            // their availability glow when one is assigned.
            if (reciepe.reciepeHolder == RECIEPE_HOLDER.Workbrench)
            {
                craftedStatus.SetActive(true);
            }
            else if (reciepe.reciepeHolder == RECIEPE_HOLDER.Generator)
            {
                craftedStatus.SetActive(false);
                if (availGlow != null)
                {
                    availGlow.SetActive(false);
                }
            }
            _state = REC_STATE.CRAFTED;
        }
    }

    public static string GetItemDescription(IDataBase item, DataType type)
    {
        // DataTypes without a case return this empty string.
        string output = string.Empty;
        switch (type)
        {
            case DataType.Equipment:
                Equipment eq = item as Equipment;
                // Appending to the empty string gives the same result as assigning the item's
                // description.
                output += eq.GetDescription();
                break;
            case DataType.Resources:
                Resource res = item as Resource;
                output += res.GetDescription();
                break;
            case DataType.Gear:
                // Gear and Program use a fixed localized text instead of anything from the item.
                output = Language.Get("gear_description");
                break;
            case DataType.Program:
                output = Language.Get("program_description");
                break;
            case DataType.PassiveEffect:
                PassiveEffect ef = item as PassiveEffect;
                output = ef.GetDescription();
                break;
            case DataType.BaseImprovement:
                BaseImprovement imp = item as BaseImprovement;
                // For a Type of X and a Delta of 5, this yields "X improvement. + 5".
                output = imp.Type.ToString() + " improvement. + " + imp.Delta;
                break;
        }
        return output;
    }
}
