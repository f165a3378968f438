/*
 * Rebuilds the event map from its last save point when this node is reached. It does not pick a
 * next node itself, so this code follows none of its Targets.
 */
using System;

public class DialogNodeRevertToLastPoint : DialogNodeBase
{
    public DialogNodeRevertToLastPoint()
    {
        Type = NodeType.RevertToLastPoint;
    }

    public DialogNodeRevertToLastPoint( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.RevertToLastPoint;
    }

    public DialogNodeRevertToLastPoint( DialogNodeRevertToLastPoint node )
        : base( node )
    {
        Type = NodeType.RevertToLastPoint;
    }

    public override void OnStartNode( Dialog dialog )
    {
        base.OnStartNode( dialog );
        EventMapController.Instance.GenerateMap( EventMapController.Instance.LastSavePoint );
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeRevertToLastPoint( this );
    }
}
