/*
 * Shows a spoken line of the dialog with an upper image, player and enemy avatars, and the answers
 * that follow it. The answers are whichever Targets resolve to answer nodes; when there are none,
 * a single "..." answer leading to Targets[0] is made up. Localised text comes in through
 * GetTextKeys and SetTextField and goes out through CollectTextFields, which walks the node graph.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class DialogNodeReplica : DialogNodeBase
{
    public string upperImagePath;
    public string playerAvatarPath;
    public string enemyAvatarPath;
    public string Text;

    public DialogNodeReplica()
    {
        Type = NodeType.Replica;
        Text = string.Empty;
        upperImagePath = "DialogImages/DialogUp/sand3";
        enemyAvatarPath = string.Empty;
        playerAvatarPath = "DialogImages/PlayerAvatars/gg_normal";
    }

    public DialogNodeReplica( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.Replica;
        Text = string.Empty;
        upperImagePath = "DialogImages/DialogUp/sand3";
        enemyAvatarPath = string.Empty;
        playerAvatarPath = "DialogImages/PlayerAvatars/gg_normal";
    }

    public DialogNodeReplica( DialogNodeReplica node )
        : base( node )
    {
        Type = NodeType.Replica;
        Text = node.Text;
        upperImagePath = node.upperImagePath;
        enemyAvatarPath = node.enemyAvatarPath;
        playerAvatarPath = node.playerAvatarPath;
    }

    /// <summary>
    /// Declares two keys, n{Id}_f1 and n{Id}_f2; for Id 7 these are n7_f1 and n7_f2.
    /// </summary>
    public override List<string> GetTextKeys()
    {
        var keys = new List<string>();
        keys.Add( "n" + this.Id.ToString() + "_f1" );
        keys.Add( "n" + this.Id.ToString() + "_f2" );
        return keys;
    }

    public override void CollectTextFields( ref Dictionary<string, string> arr, ref List<int> nodeIDs, Dialog dialog, DialogNodeState state )
    {
        // nodeIDs holds the nodes still to visit, and this Id is removed before recursing, so each
        // node is collected once even when the graph loops back. Only Text is exported, under
        // d{dialogId}_n{Id}_f2, and the Targets are walked whatever this node's State is.
        if ( nodeIDs.Contains( Id ) )
        {
            nodeIDs.RemoveAt( nodeIDs.IndexOf( Id ) );
            if ( State == state || state == DialogNodeState.Any )
                arr.Add( "d" + dialog.Id.ToString() + "_n" + Id.ToString() + "_f2", Text );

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
    /// f1 fills enemyAvatarPath and f2 fills Text; any other key is ignored.
    /// </summary>
    public override void SetTextField( string fieldKey, string fieldValue )
    {
        if ( fieldKey == "f1" )
        {
            enemyAvatarPath = fieldValue;
        }
        if ( fieldKey == "f2" )
        {
            Text = fieldValue;
        }
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeReplica( this );
    }

    public override void OnStartNode( Dialog dialog )
    {
        base.OnStartNode( dialog );
        var answers = new List<DialogNodeAnswer>();
        bool hasAnswers = false;

        // Targets that are missing or are not answer nodes are skipped here.
        foreach ( var id in Targets )
        {
            var node = dialog.FindNode( id );
            if ( node is DialogNodeAnswer )
            {
                answers.Add( node as DialogNodeAnswer );
                hasAnswers = true;
            }
        }

        var defaultAnswer = new DialogNodeAnswer();

        // With no answer nodes, a default answer with no item, stat or gold requirement points at
        // Targets[0]. This needs the node to have at least one target.
        if ( !hasAnswers )
        {
            defaultAnswer.NeedItems.Clear();
            defaultAnswer.NeedParametr.Clear();
            defaultAnswer.NeedGold = 0;
            defaultAnswer.Targets.Add( Targets[0] );
            defaultAnswer.Text = "...";
            answers.Add( defaultAnswer );
        }

        var str = this.Text.Replace( "eurt", "true" );
        str = str.Replace( "eslaf", "false" );

        // The title shown above the line is the localised name of the current map node.
        var mapNode = EventMapController.Instance.CurrentNode;

        if ( hasAnswers )
            DialogController.Instance.DialogHud.ShowDialog(
                Language.Get( mapNode.NodeName ),
                str, upperImagePath,
                playerAvatarPath, enemyAvatarPath,
                answers );
        else
            DialogController.Instance.DialogHud.ShowDialog(
                Language.Get( mapNode.NodeName ),
                str, upperImagePath,
                playerAvatarPath,
                enemyAvatarPath,
                defaultAnswer );
    }
}
