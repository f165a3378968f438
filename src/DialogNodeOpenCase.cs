/*
 * Opens the case screen from a dialog and waits for it to close before moving on. On start it
 * gives the HUD either the fixed Items list or, when isRandom is set, the minItems and maxItems
 * bounds, and passes OnCompleteNode as the callback. That callback clears the answer panel, closes
 * the case and advances the dialog to Targets[0].
 */
using System;
using System.Collections.Generic;

public class DialogNodeOpenCase : DialogNodeBase
{
    public List<ItemData> Items;
    public bool isRandom;
    public int minItems;
    public int maxItems;
    public DialogNodeOpenCase()
    {
        Type = NodeType.OpenCase;
        Items = new List<ItemData>( 4 );
    }

    public DialogNodeOpenCase( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.OpenCase;
        Items = new List<ItemData>( 4 );
    }

    public DialogNodeOpenCase( DialogNodeOpenCase node )
        : base( node )
    {
        Type = NodeType.OpenCase;
        // The duplicate gets its own Items list, so changing one node's items leaves the other's.
        Items = new List<ItemData>( node.Items );
        isRandom = node.isRandom;
        minItems = node.minItems;
        maxItems = node.maxItems;
    }

    public override void OnStartNode( Dialog dialog )
    {
        base.OnStartNode( dialog );
        // isRandom chooses the HUD overload: the fixed list is ignored when it is set, and the
        // bounds are ignored when it is not.
        if ( !isRandom )
        {
            DialogController.Instance.DialogHud.OpenCase( Items, OnCompleteNode );
        }
        else
        {
            DialogController.Instance.DialogHud.OpenCase( minItems, maxItems, OnCompleteNode );
        }
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeOpenCase( this );
    }

    public override void OnCompleteNode()
    {
        base.OnCompleteNode();
        DialogController.Instance.DialogHud.answerPanel.ClearAnswers();
        DialogController.Instance.DialogHud.answerPanel.ResetStartPos();
        DialogController.Instance.DialogHud.OnCloseCase();
        DialogController.Instance.CurrentDialog.SetNextNode( Targets[0] );
    }
}
