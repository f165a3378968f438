/*
 * Hands control to another dialog, looked up in the database by NewDialogId.
 */
using System;

public class DialogNodeStartNewDialog : DialogNodeBase
{
    public int NewDialogId;

    public DialogNodeStartNewDialog()
    {
        Type = NodeType.StartNewDialog;
        NewDialogId = 0;
    }

    public DialogNodeStartNewDialog( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.StartNewDialog;
        NewDialogId = 0;
    }

    public DialogNodeStartNewDialog( DialogNodeStartNewDialog node )
        : base( node )
    {
        Type = NodeType.StartNewDialog;
        NewDialogId = node.NewDialogId;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeStartNewDialog( this );
    }

    public override void OnStartNode( Dialog dialog )
    {
        // If the id finds nothing, SetDialog is skipped and the current dialog stays; this node
        // does not set a next node itself.
        var data = DataBaseManager.GetElement( NewDialogId, DataType.Dialog, false );
        if ( data != null )
        {
            DialogController.Instance.SetDialog( data as Dialog );
        }
        base.OnStartNode( dialog );
    }
}
