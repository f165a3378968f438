/*
 * Shows one recipe: its item name and cost lines. It colours itself and toggles its button
 * according to craftability, and on click passes itself to the DroidCraft found on a parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DroidReciepeElement : MonoBehaviour
{

    public Image unlockedImage;
    public Text ResourceName;
    public Button buttonObject;

    bool craftable;
    public Reciepe reciepe;
    public Text costText;

    public void SetColor(Color clr)
    {
        unlockedImage.color = clr;
    }

    public void SetupNewItem(Reciepe _rec)
    {
        reciepe = _rec;
        IDataBase item = DataBaseManager.GetElement(reciepe.ItemID, reciepe.ItType);
        ResourceName.text = item.GetName();
        List<ReciepePrice> costList = reciepe.GetResourceCost();
        foreach(var el in costList)
        {
            Resource resEl = DataBaseManager.GetElement(el.ResourceId, DataType.Resources) as Resource;
            // Adds one line per cost entry, in the form "- count name"; lines are appended after
            // any text already in costText.
            costText.text += "- " + el.Count + " " + resEl.GetName() + "\n";
        }
    }

    public void SetCraftableState(bool st)
    {
        // Only a change of state restyles the row; craftable starts false, so a first call with
        // false leaves the prefab's look untouched.
        if(st != craftable)
        {
            if(st)
            {
                unlockedImage.color = Color.green;
                buttonObject.interactable = true;
            }
            else
            {
                unlockedImage.color = Color.red;
                buttonObject.interactable = false;
            }
            craftable = st;
        }
    }

    public void CraftReciepe()
    {
        if(craftable)
        {
            DroidCraft droidCraft = GetComponentInParent<DroidCraft>();
            droidCraft.CraftDroid(this);
        }

    }
}
