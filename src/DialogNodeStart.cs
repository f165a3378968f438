/*
 * Acts as the entry node of a dialog: it moves straight on to Targets[0] and resets achievement
 * tracking, the parallax flag and the answer panel position.
 */
using System;
using UnityEngine;

public class DialogNodeStart : DialogNodeBase
{
    public DialogNodeStart()
    {
        Type = NodeType.Start;
    }

    public DialogNodeStart( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.Start;
    }

    public DialogNodeStart( DialogNodeStart node )
        : base( node )
    {
        Type = NodeType.Start;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeStart( this );
    }

    /// <summary>
    /// base.OnStartNode is not called here. The first target must exist, because its Type is read.
    /// The flying animation is stopped unless that target is a NextNode or no animator is set.
    /// </summary>
    public override void OnStartNode( Dialog dialog )
    {
        dialog.SetNextNode( Targets[0] );
        var tNode = dialog.FindNode( Targets[0] );
        SaveController.Instance.CurrentInfo.achievementStats.CheckStartedDialog( dialog.Id );
        EventMapController.Instance.parallaxChanged = false;
        DialogController.Instance.DialogHud.answerPanel.ResetStartPos();
        if ( tNode.Type != NodeType.NextNode && EventMapController.Instance.journeyCharAnimator != null )
        {
            EventMapController.Instance.journeyCharAnimator.StopFlying();
        }
    }
}
