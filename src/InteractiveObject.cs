/*
 * Describes a map object the player can interact with and the loot it can drop. InteractiveItem is
 * one drop entry with a type, id, count range and percentage chance. OpenCase picks one entry from
 * canDropList by those chances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InteractiveItem
{
    public DataType itemType;
    public int itemID;
    public int itemMinCount;
    public int itemMaxCount;
    public int chance;
    public InteractiveItem()
    {
        itemType = DataType.Equipment;
        itemID = 0;
        itemMinCount = 0;
        itemMaxCount = 0;
        chance = 0;
    }
}

[Serializable]
public class InteractiveObject : IDataBase
{
    public int interactiveID;
    public string name = string.Empty;
    public string bubbleText = string.Empty;
    public bool isRandom;
    public int requirementID;
    public List<InteractiveItem> canDropList = new List<InteractiveItem>();
    private int selectedElement;

    public InteractiveObject()
    {
        interactiveID = 0;
        isRandom = false;
        requirementID = 0;
        canDropList = new List<InteractiveItem>();
        this.name = string.Empty;
        this.bubbleText = string.Empty;
    }

    public int GetId()
    {
        return interactiveID;
    }

    public string GetBubbleText()
    {
        return Language.Get( bubbleText );
    }

    public IDataBase ChangeType()
    {
        return this;
    }

    public string GetName()
    {
        return Language.Get( name );
    }

    /// <summary>
    /// Returns the same localised text as GetBubbleText.
    /// </summary>
    public string GetDescription()
    {
        return Language.Get( bubbleText );
    }

    public string GetIconPath()
    {
        return string.Empty;
    }


    public void AddCaseItem( InteractiveItem it )
    {
        canDropList.Add( it );
    }

    public InteractiveItem[] GetCaseItems()
    {
        return canDropList.ToArray();
    }

    /// <summary>
    /// Uses cumulative bounds: chances [20, 30, 50] give [0, 20, 50, 100], so a roll of 25 (from 0
    /// to 99) selects entry 1. A roll in no band, as when the chances sum below 100, keeps entry 0,
    /// and an empty canDropList throws ArgumentOutOfRangeException at the final index.
    /// </summary>
    public InteractiveItem OpenCase()
    {
        var tempChance = new List<int>();

        tempChance.Add( 0 );

        int progress = 0;

        for ( int i = 0; i < canDropList.Count; i++ )
        {
            progress += canDropList[i].chance;
            tempChance.Add( progress );
        }

        int chance = UnityEngine.Random.Range( 0, 100 );

        int selectedIndex = 0;
        for ( int i = 1; i < tempChance.Count; i++ )
        {
            if ( tempChance[i] > chance && tempChance[i - 1] <= chance )
            {
                selectedIndex = i - 1;
            }
        }

        return canDropList[selectedIndex];
    }


    #region INSPECTOR_MENU_METHODS
    /// <summary>
    /// Writes into the entry at selectedElement, which must be a valid index into canDropList.
    /// </summary>
    private void SetItemID( int id )
    {
        canDropList[selectedElement].itemID = id;
    }

    private void AddCaseItem()
    {
        canDropList.Add( new InteractiveItem() );
    }
    #endregion
}
