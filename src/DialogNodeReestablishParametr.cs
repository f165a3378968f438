using System;
using System.Collections.Generic;

public class DialogNodeReestablishParametr : DialogNodeBase
{
    public List<UnitParametrs> Parametrses;

    public DialogNodeReestablishParametr()
    {
        Type = NodeType.ReestablishParametr;
        Parametrses = new List<UnitParametrs>( 4 );
    }

    public DialogNodeReestablishParametr( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.ReestablishParametr;
        Parametrses = new List<UnitParametrs>( 4 );
    }

    public DialogNodeReestablishParametr( DialogNodeReestablishParametr node )
        : base( node )
    {
        Type = NodeType.ReestablishParametr;
        // The duplicate shares the Parametrses list with the source node instead of copying it.
        Parametrses = node.Parametrses;
    }

    /// <summary>
    /// Only the base start logic runs here; Parametrses is not read in this method.
    /// </summary>
    public override void OnStartNode( Dialog dialog )
    {
        base.OnStartNode( dialog );
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeReestablishParametr( this );
    }
}
