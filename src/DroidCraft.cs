/*
 * Lists the droid bay's crafting recipes and crafts equipment from them. DefaultInit adds every
 * recipe in the database whose holder is the droid bay. Each Tick checks every listed recipe
 * against the clock's inventory, so its element can enable or disable its button. CraftDroid
 * spends the recipe's cost and adds one of the item it makes.
 */
using System.Collections.Generic;
using UnityEngine;

public class DroidCraft : ModuleBase
{
    public GameObject ContentHolder;
    public GameObject prefabObject;
    public Clock mainClock;
    [HideInInspector]
    public List<DroidReciepeElement> recList = new List<DroidReciepeElement>();
    public StatusLine messageLine;

    List<int> craftedReciepes = new List<int>();

    // Use this for initialization
    public void DefaultInit()
    {
        AddAvaliableReciepes();
    }

    public void ClearDroidReciepes()
    {
        foreach(var it in recList)
        {
            Destroy(it.gameObject);
        }
        recList.Clear();
    }

    public List<int> GetDroidReciepeList()
    {
        List<int> out_list = new List<int>();
        foreach(var it in recList)
        {
            out_list.Add(it.reciepe.ReciepeId);
        }
        return out_list;
    }

    public void AddReciepe(Reciepe rec)
    {
        // Recipes for other holders are dropped here, so callers may pass any recipe.
        if(rec.reciepeHolder != RECIEPE_HOLDER.DroidBay) return;

        GameObject obj = Instantiate(prefabObject);
        // Assigning parent keeps the world transform, so the scale is reset to one right after.
        obj.transform.parent = ContentHolder.transform;
        obj.transform.localScale = Vector3.one;
        DroidReciepeElement el = obj.GetComponent<DroidReciepeElement>();
        el.SetupNewItem(rec);
        recList.Add(el);
    }

    void AddAvaliableReciepes()
    {
        List<IDataBase> reciepes = DataBaseManager.GetElements(DataType.Reciepe);
        foreach(var it in reciepes)
        {
            Reciepe rec = it as Reciepe;
            AddReciepe(rec);
        }
    }

    void CheckCraftAvaliability()
    {
        foreach(var it in recList)
        {
            bool avaliable = mainClock.inventory.CheckResources(it.reciepe.GetResourceCost());
            it.SetCraftableState(avaliable);
        }
    }

    public override void Tick()
    {
        CheckCraftAvaliability();
    }

    public void CraftDroid(DroidReciepeElement item)
    {
        // The cost is checked again because stock may have changed since the last Tick marked the
        // element craftable.
        if(mainClock.inventory.CheckResources(item.reciepe.GetResourceCost()))
        {
            mainClock.inventory.RemoveResourceSet(item.reciepe.GetResourceCost());
            Equipment newEq = DataBaseManager.GetElement(item.reciepe.ItemID, DataType.Equipment) as Equipment;
            mainClock.inventory.AddItems(newEq, 1);
        }
        else
        {
            messageLine.NewMessage("Not enough resources to craft!");
        }

    }

    

    // Update is called once per frame
    void Update()
    {

    }
}
