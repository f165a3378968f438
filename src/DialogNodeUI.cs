/*
 * Turns a user interface element on or off from a dialog and moves on to Targets[0] in the same
 * call.
 */
using System;
using UnityEngine;

public class DialogNodeUI : DialogNodeBase
{
    public InterfaceType iface;
    public bool enable;
    public DialogNodeUI()
    {
        Type = NodeType.UIManagement;
    }
    public DialogNodeUI( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.UIManagement;
        iface = InterfaceType.homeButton;
    }

    public DialogNodeUI( DialogNodeUI node )
        : base( node )
    {
        iface = node.iface;
        enable = node.enable;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeUI( this );
    }

    public override void OnStartNode( Dialog dialog )
    {
        base.OnStartNode( dialog );
        // The change is applied to the live map and also stored through SaveController.
        EventMapController.Instance.SwitchUIElement( iface, enable );
        SaveController.Instance.SetInterfaceState( iface, enable );
        // This needs at least one target, since OnCompleteNode reads Targets[0].
        OnCompleteNode();
    }

    public override void OnCompleteNode()
    {
        base.OnCompleteNode();
        DialogController.Instance.CurrentDialog.SetNextNode( Targets[0] );
    }
}
