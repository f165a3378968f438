/*
 * Keeps the player's inventory as a list of Item stacks. LoadItems rebuilds the list from saved
 * ItemData, and the public AddEquipment and RemoveEquipment overloads change it. Those overloads
 * resolve an id through DataBaseManager and set the count. They then hand off to private versions
 * that apply the WeightMax limit, send analytics, update WeightCurrent and show the journey popup.
 * DecreaseUseCount spends one use of a held piece of equipment, consuming a unit or a full charge
 * when the uses run out. Gathering one of three resource ids sets a personality flag on the map
 * controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class PlayerItems
{
    /// <summary>
    /// Resource ids checked in AddEquipment; a matching resource sets lastPersonalityGiven and
    /// turns on showMovingReplica.
    /// </summary>
    public int angryResID;
    public int cleverResID;
    public int friendlyResID;
    
    [HideInInspector]
    public Personality lastPersonalityGiven;
    
    public List<Item> PlayerEquipments = new List<Item>(4);

    //Загружаем предметы
    public void LoadItems(List<ItemData> items)
    {
        // Replaces the list, so any items held before the load are dropped.
        PlayerEquipments = new List<Item>(4);
        foreach (var eq in items)
        {
            IDataBase equipment = DataBaseManager.GetElement(eq.ItemId, Item.ItemTypeToDataType(eq.Type), false);
            if (equipment == null)
            {
                // A missing or non-Item entry ends the whole load, and the entries after it are
                // not loaded.
                return;
            }
            Item item = equipment as Item;
            if (item == null)
            {
                return;
            }
            item.OnLoad();
            item.SetCount(eq.Count);
            if (item is Equipment)
            {
                Equipment equipmentItem = item as Equipment;
                // The saved charge level is restored only for rechargeable equipment with a
                // positive MaxUses.
                if (equipmentItem.MaxUses > 0 && equipmentItem.Rechargable)
                {
                    equipmentItem.SetCurrentUses(eq.chargeLevel);
                }
            }
            PlayerEquipments.Add(item);
        }
    }

    //Уменьшаем количество использований игрока
    public bool DecreaseUseCount(int equipID)
    {
        for (int i = 0; i < PlayerEquipments.Count; i++)
        {
            Item item = PlayerEquipments[i];
            // Only the first matching equipment stack is touched. Returns true while the item
            // stays usable: uses remain, the next unit is taken, or a full charge is spent.
            // Returns false when the last non-rechargeable unit is removed, no full charge is
            // left, or nothing matches.
            if (item.Type == Item.ItemType.Equipment && equipID == item.External_id)
            {
                Equipment eq = item as Equipment;
                eq.DecrementCurrentUses();
                if (eq.GetUseCount() == 0)
                {
                    if (!eq.Rechargable)
                    {
                        // Example: a stack of 2 with its uses spent drops to 1 and its uses reset;
                        // a stack of 1 is removed.
                        if (eq.GetCount() == 1)
                        {
                            PlayerEquipments.RemoveAt(i);
                            i--;
                            return false;
                        }
                        PlayerEquipments[i].AddItem(-1);
                        eq.ResetUsesCount();
                        return true;
                    }
                    else
                    {
                        if (eq.GetFullyChargedCount() <= 0)
                        {
                            return false;
                        }
                        eq.DecreaseFullyChargedCount();
                        eq.ResetUsesCount();
                        return true;
                    }
                }
                return true;
            }
        }
        return false;
    }
    
    // лимит веса
    // (проверяем что будет если количество предметов выйдет 
    // за пределы максимальной грузоподъёмности)    
    private void AddEquipment(Item item)
    {   
        // The weight limit comes from the map controller's Player stats.
        var playerMaxWeight = EventMapController.Instance.Player.Parametrs.GetParametr(UnitParametrs.WeightMax);
            
        if (item.Type == Item.ItemType.Resource)
        {
            if (StarStoryAnalytics.Instance != null)
                StarStoryAnalytics.Instance.SendJourneyResource(item.GetName(), item.GetCount());
        }
        else if (item.Type == Item.ItemType.Equipment)
        {
            if (StarStoryAnalytics.Instance != null)
                StarStoryAnalytics.Instance.SendJourneyEquipment(item.GetName(), item.GetCount());
        }


        // The personality is set before the weight check, so it changes even when no unit fits.
        if (item is Resource)
        {
            if (item.External_id == angryResID)
            {
                EventMapController.Instance.showMovingReplica = true;
                lastPersonalityGiven = Personality.angry;
            }
            if (item.External_id == cleverResID)
            {
                EventMapController.Instance.showMovingReplica = true;
                lastPersonalityGiven = Personality.clever;
            }
            if (item.External_id == friendlyResID)
            {
                EventMapController.Instance.showMovingReplica = true;
                lastPersonalityGiven = Personality.friendly;
            }
        }


        foreach (Item element in PlayerEquipments)
        {
            if (element.GetId() == item.GetId() && element.Type == item.Type)
            {
                // On a held stack, units are added one at a time and the weight is recomputed
                // after each, so a unit is taken only while the total stays below the max.
                // Example: at weight 6 of 10, with unit weight 2 and 3 asked for, the first unit
                // makes 8. The second would reach 10 and is refused, as is the third.
                for (var i = 0; i < item.GetCount(); i++)
                {
                    var playerCurrentWeight = GetCurrentWeight();
                    if (playerCurrentWeight + item.Weight < playerMaxWeight)
                    {
                        element.AddItem(1);
                    }
                }
                EventMapController.Instance.Player.Parametrs.SetParametr(UnitParametrs.WeightCurrent, GetCurrentWeight());
                if (item is Resource)
                {
                    Resource r = item as Resource;
                    if (r.invisible)
                    {
                        return;
                    }
                    // A personality resource whose requested count is zero shows no popup.
                    if (item.External_id == angryResID || item.External_id == cleverResID || item.External_id == friendlyResID)
                    {
                        if (item.GetCount() == 0)
                        {
                            return;
                        }
                    }
                }
                EventMapController.Instance.journeyPopup.PushMessage(item, item.GetCount());
                EventMapController.Instance.journeyPopup.ShowMessages();
                EventMapController.Instance.uiSounds.PlayAdditem();
                return;
            }
        }
        
        var count = item.GetCount();
        var countToAdd = 0;
        // The item is not in the list yet, so each pass adds the weight of the units counted so
        // far: as on the path above, units are taken while the total stays below the max.
        for (var i = 0; i < count; i++)
        {
            float playerCurrentWeight = GetCurrentWeight();
            // Example: at current weight 6, max 10, unit weight 2 and count 3, the first pass
            // gives 8 and succeeds, then 10 fails twice, so countToAdd is 1.
            float sumWeight = playerCurrentWeight + item.Weight * (countToAdd + 1);
            if (sumWeight < playerMaxWeight)
            {
                countToAdd++;
            }
        }
        item.SetCount(countToAdd);
        
        if (item is Resource)
        {
            if (item.External_id == angryResID || item.External_id == cleverResID || item.External_id == friendlyResID)
            {
                if (item.GetCount() == 0)
                {
                    // Personality resources are stored even at count zero, and they return before
                    // the weight refresh and the popup.
                    PlayerEquipments.Add(item);
                    return;
                }
            }
        }
        // Any other item with no unit that fits is not stored, but the weight refresh and the
        // popup below still run.
        if (item.GetCount() > 0)
        {
            PlayerEquipments.Add(item);
            // The inventory indicator starts only if it is not already playing, so repeated
            // additions do not restart it.
            if (!EventMapController.Instance.inventoryDiod.isPlaying)
            {
                EventMapController.Instance.inventoryDiod.Play();
            }
        }
        
        // Current weight is refreshed on this new-stack path as on the held-stack path above.
        EventMapController.Instance.Player.Parametrs.SetParametr(UnitParametrs.WeightCurrent, GetCurrentWeight());
        if (item is Resource)
        {
            Resource r = item as Resource;
            if (r.invisible)
            {
                return;
            }
        }
        EventMapController.Instance.journeyPopup.PushMessage(item, item.GetCount());
        EventMapController.Instance.journeyPopup.ShowMessages();
        EventMapController.Instance.uiSounds.PlayAdditem();
    }

    // вес таких то предметов
    private float GetCurrentWeight()
    {
        // Sums unit weight times count over every stack; for example, stacks of 3 weighing 2 and 1
        // weighing 5 give 11.
        float currentWeight = 0;
        foreach (Item element in PlayerEquipments)
        {
            currentWeight += element.Weight * element.GetCount();
        }

        return currentWeight;
    }

    //Добавляем предмет по ID
    public void AddEquipment(ItemData item)
    {
        // Each call resolves the element from the database and overwrites its count with the
        // requested one before the private AddEquipment applies the weight limit.
        IDataBase equipment = DataBaseManager.GetElement(item.ItemId, Item.ItemTypeToDataType(item.Type), false);
        if (equipment == null)
        {
            return;
        }
        Item i = equipment as Item;
        if (i == null)
        {
            return;
        }
        i.OnLoad();
        i.SetCount(item.Count);
        if (i.Type == Item.ItemType.Resource)
        {
            // Achievement stats record the requested amount, before any units are refused for
            // weight.
            SaveController.Instance.CurrentInfo.achievementStats.AddGainedResources(i.External_id, item.Count);
        }
        AddEquipment(i);
    }

    public void RemoveEquipment(ItemData item)
    {
        // Resolves the element the same way as adding, so the amount removed is item.Count.
        IDataBase equipment = DataBaseManager.GetElement(item.ItemId, Item.ItemTypeToDataType(item.Type), false);
        if (equipment == null)
        {
            return;
        }
        Item i = equipment as Item;
        if (i == null)
        {
            return;
        }
        i.OnLoad();
        i.SetCount(item.Count);
        if (item.Type == Item.ItemType.Resource)
        {
            SaveController.Instance.CurrentInfo.achievementStats.AddSpentResources(item.ItemId, item.Count);
        }
        RemoveEquipment(i);
    }

    //Удаляем предмет
    private void RemoveEquipment(Item equipment)
    {
        if (equipment.Type == Item.ItemType.Resource)
        {
            if (StarStoryAnalytics.Instance != null)
                StarStoryAnalytics.Instance.SendJourneyResource(equipment.GetName(), -equipment.GetCount());
        }
        else if (equipment.Type == Item.ItemType.Equipment)
        {
            if (StarStoryAnalytics.Instance != null)
                StarStoryAnalytics.Instance.SendJourneyEquipment(equipment.GetName(), -equipment.GetCount());
        }

        // Only the first stack with a matching id and type changes; if none matches, only the
        // weight is refreshed.
        for (int i = 0; i < PlayerEquipments.Count; i++)
        {
            if (PlayerEquipments[i].GetId() == equipment.GetId() && PlayerEquipments[i].Type == equipment.Type)
            {
                // Removing as many as are held, or more, drops the whole stack and hides the
                // tooltip; otherwise the count is reduced. Example: holding 5, removing 2 leaves
                // 3, while removing 7 removes the stack.
                if (PlayerEquipments[i].GetCount() <= equipment.GetCount())
                {
                    PlayerEquipments.RemoveAt(i);
                    EventMapController.Instance.tooltipController.HideTooltip();
                }
                else
                {
                    PlayerEquipments[i].AddItem(-equipment.GetCount());
                }
                // Leaves the loop for the weight refresh below.
                break;
            }
        }
        EventMapController.Instance.Player.Parametrs.SetParametr(UnitParametrs.WeightCurrent, GetCurrentWeight());
    }

    //Проверка наличия предмета у игрока
    public Item GetEquipment(int id)
    {
        // Matches on id only, so the first item of any type with that id is returned; returns null
        // if none is found.
        foreach (Item eq in PlayerEquipments)
        {
            if (eq.GetId() == id)
            {
                return eq;
            }
        }
        return null;
    }

    public Item GetEquipment(int id, Item.ItemType type)
    {
        foreach (Item eq in PlayerEquipments)
        {
            if (eq.GetId() == id && eq.Type == type)
            {
                return eq;
            }
        }
        return null;
    }

    public List<Equipment> GetEquipments()
    {
        List<Equipment> elements = new List<Equipment>();
        foreach (Item eq in PlayerEquipments)
        {
            // The as cast turns non-equipment items into null, and the check below skips them.
            Equipment equipment = eq as Equipment;

            if (equipment != null)
            {
                // A stack is skipped when a listed stack with the same id has an equal or larger
                // count, so a later, larger stack with the same id is still added.
                if (!HaveThisEquip(equipment, elements))
                {
                    elements.Add(equipment);
                }
            }
        }
        return elements;
    }

    public bool HaveThisEquip(Equipment equip, List<Equipment> currentElements)
    {
        foreach (Equipment eq in currentElements)
        {
            if (eq.GetId() == equip.GetId() && eq.GetCount() >= equip.GetCount())
            {
                return true;
            }
        }
        return false;
    }
}
