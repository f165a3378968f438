/*
 * Defines a lootable case whose drop table is a list of CaseItem rows with percent-like chances.
 * OpenCase rolls once, picks a row by cumulative chance and also reports that row's index.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One drop-table row; the constructor zeroes every number and sets the type to Equipment.
/// </summary>
public class CaseItem
{
    public DataType itemType;
    public int itemID;
    public int itemMinCount;
    public int itemMaxCount;
    public int chance;

    public CaseItem()
    {
        itemType = DataType.Equipment;
        itemID = 0;
        itemMinCount = 0;
        itemMaxCount = 0;
        chance = 0;
    }
}

[System.Serializable]
public class Case: IDataBase
{
    public int caseID;
    public bool needKey;
    public int keyID;
    public string name;
    public string description;
    public string imagePath;

    private int selectedElement;
    public List<CaseItem> canDropList = new List<CaseItem>();

    public int GetId()
    {
        return caseID;
    }

    public IDataBase ChangeType()
    {
        return this;
    }

    public string GetName()
    {
        return Language.Get(name);
    }

    public string GetDescription()
    {
        return Language.Get(description);
    }

    public string GetIconPath()
    {
        return imagePath;
    }

    public void AddCaseItem(CaseItem it)
    {
        canDropList.Add(it);
    }

    public CaseItem[] GetCaseItems()
    {
        Debug.Log("Case "+name + " contains " + canDropList.Count + " items");
        return canDropList.ToArray();
    }

    /// <summary>
    /// Builds cumulative bounds: chances 30, 50, 20 give 0, 30, 80, 100, and a roll of 45 lies in
    /// [30, 80), which picks index 1. A roll at or above the total leaves index 0, so the first
    /// item is returned, and the list needs at least one entry.
    /// </summary>
    public CaseItem OpenCase(ref int outIndex)
    {
        List<int> chanceList = new List<int>();
        chanceList.Add(0);
        int lastValue = 0;
        for (int i = 0; i < canDropList.Count; ++i)
        {
            lastValue = lastValue + canDropList[i].chance;
            chanceList.Add(lastValue);
        }

        // Random.Range with int arguments excludes the upper bound, so the roll is 0 to 99.
        int val = Random.Range(0, 100);
        int index = 0;
        for (int i = 1; i < chanceList.Count; ++i)
        {
            if (chanceList[i] > val && chanceList[i - 1] <= val)
            {
                index = i - 1;
            }
        }
        outIndex = index;
        return canDropList[index];
    }
}
