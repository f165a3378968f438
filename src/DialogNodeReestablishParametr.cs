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
    /// Refills each listed stat to its maximum (HpCurrent to HpMax, MovesCurrent to MovesMax,
    /// ScramCurrent to ScramMax; a stat with no maximum keeps its value), then goes to Targets[0].
    /// </summary>
    public override void OnStartNode( Dialog dialog )
    {
        base.OnStartNode( dialog );
        var parametrs = EventMapController.Instance.Player.Parametrs;
        foreach ( var p in Parametrses )
            parametrs.SetParametr( p, parametrs.GetParametr( (UnitParametrs)Enum.Parse( typeof( UnitParametrs ), p.ToString().Replace( "Current", "Max" ) ) ) );
        DialogController.Instance.CurrentDialog.SetNextNode( Targets[0] );
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeReestablishParametr( this );
    }
}
