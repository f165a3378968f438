/*
 * Serializable snapshot of an item's type, id, count and chargeLevel. It can be built from another
 * snapshot, from a live Item, or from raw values.
 */
using UnityEngine;

[System.Serializable]
public class ItemData
{
    public Item.ItemType Type;
    public int ItemId;
    public int Count;

    public int chargeLevel;


    public ItemData()
    {
        Type = Item.ItemType.Resource;
        ItemId = 0;
        Count = 1;
    }

    public ItemData(ItemData data)
    {
        Type = data.Type;
        ItemId = data.ItemId;
        Count = data.Count;

        chargeLevel = data.chargeLevel;
    }

    public ItemData(Item data)
    {
        Type = data.Type;
        // Takes GetId(), which on a base Item is External_id rather than Id.
        ItemId = data.GetId();
        Count = data.GetCount();

        // chargeLevel is filled from GetUseCount only for Equipment; other items leave it at 0.
        if (data is Equipment)
        {
            Equipment eq = data as Equipment;

            chargeLevel = eq.GetUseCount();
        }
    }

    public ItemData(Item data, int count)
    {
        Type = data.Type;
        ItemId = data.GetId();
        Count = count;

        if (data is Equipment)
        {
            Equipment eq = data as Equipment;

            chargeLevel = eq.GetUseCount();
        }
    }

    public ItemData(int itemID, Item.ItemType type, int count)
    {
        Type = type;
        ItemId = itemID;
        Count = count;
        // Unlike the parameterless constructor, which leaves chargeLevel at 0, this one sets it to
        // 1.
        chargeLevel = 1;
    }
}
