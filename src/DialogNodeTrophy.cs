/*
 * Shows a reward screen and continues once it is dismissed. The trophy is either a custom one,
 * with a name, description and image whose text is localised through the text-field methods, or an
 * ItemData shown by the HUD. For an item trophy, no text keys are declared or collected. The HUD
 * calls OnCompleteNode when the screen is closed, and that closes it and moves to Targets[0].
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogNodeTrophy : DialogNodeBase
{
    public string trophyImagePath;
    public string trophyName;
    public string trophyDescription;
    public bool isItem;
    public ItemData Item;

    public DialogNodeTrophy()
    {
        Type = NodeType.Trophy;
        trophyImagePath = string.Empty;
        trophyName = string.Empty;
        trophyDescription = string.Empty;
        Item = new ItemData();
    }

    public DialogNodeTrophy( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.Trophy;
        trophyImagePath = string.Empty;
        trophyName = string.Empty;
        trophyDescription = string.Empty;
        Item = new ItemData();
    }

    public DialogNodeTrophy( DialogNodeTrophy node )
        : base( node )
    {
        Type = NodeType.Trophy;
        trophyImagePath = node.trophyImagePath;
        trophyName = node.trophyName;
        trophyDescription = node.trophyDescription;
        isItem = node.isItem;
        // The duplicate gets its own copy of the source's ItemData.
        Item = new ItemData( node.Item );
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeTrophy( this );
    }

    /// <summary>
    /// Item trophies declare no keys, so the list is empty when isItem is set.
    /// </summary>
    public override List<string> GetTextKeys()
    {
        var keys = new List<string>();
        if ( !isItem )
        {
            keys.Add( "n" + this.Id.ToString() + "_f1" );
            keys.Add( "n" + this.Id.ToString() + "_f2" );
        }
        return keys;
    }

    /// <summary>
    /// Uses the same traversal as the other text nodes: nodeIDs is consumed so each node is visited
    /// once. Here f1 carries trophyName and f2 carries trophyDescription, and both are skipped for
    /// item trophies.
    /// </summary>
    public override void CollectTextFields( ref Dictionary<string, string> arr, ref List<int> nodeIDs, Dialog dialog, DialogNodeState state )
    {
        if ( nodeIDs.Contains( Id ) )
        {
            nodeIDs.RemoveAt( nodeIDs.IndexOf( Id ) );
            if ( State == state || state == DialogNodeState.Any )
            {
                if ( !isItem )
                {
                    arr.Add( "d" + dialog.Id.ToString() + "_n" + Id.ToString() + "_f1", trophyName );
                    arr.Add( "d" + dialog.Id.ToString() + "_n" + Id.ToString() + "_f2", trophyDescription );
                }
            }
            foreach ( var it in Targets )
            {
                var newNode = dialog.FindNode( it );
                if ( newNode != null )
                {
                    newNode.CollectTextFields( ref arr, ref nodeIDs, dialog, state );
                }
            }
        }
    }

    /// <summary>
    /// The keys match GetTextKeys: f1 is the name and f2 the description; other keys are ignored.
    /// </summary>
    public override void SetTextField( string fieldKey, string fieldValue )
    {
        if ( fieldKey == "f1" )
        {
            trophyName = fieldValue;
        }
        if ( fieldKey == "f2" )
        {
            trophyDescription = fieldValue;
        }
    }

    public override void OnStartNode( Dialog dialog )
    {
        base.OnStartNode( dialog );

        // isItem picks the HUD overload; the name, description and image fields are not used for
        // item trophies.
        if ( !isItem )
            DialogController.Instance.DialogHud.ShowTrophy( trophyName, trophyDescription, trophyImagePath, OnCompleteNode );
        else
            DialogController.Instance.DialogHud.ShowTrophy( Item, OnCompleteNode );
    }

    public override void OnCompleteNode()
    {
        base.OnCompleteNode();
        // For equipment item 142, the map's fist image is switched, passing true when the trophy's
        // Count is negative and false otherwise.
        if (isItem && Item.ItemId == 142 && Item.Type == global::Item.ItemType.Equipment)
        {
            EventMapController.Instance.fistScript.SwitchFistImage(Item.Count < 0);
        }
        DialogController.Instance.DialogHud.answerPanel.ClearAnswers();
        DialogController.Instance.DialogHud.answerPanel.ResetStartPos();
        DialogController.Instance.DialogHud.CloseTrophyDialog();
        DialogController.Instance.CurrentDialog.SetNextNode( Targets[0] );
    }
}
