/*
 * Picks one outgoing branch at random, weighting each Targets entry by the percentage at the same
 * index in Chances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogNodeRandom : DialogNodeBase
{
    public List<float> Chances;

    public DialogNodeRandom()
    {
        Type = NodeType.Random;
        Chances = new List<float>( 4 );
    }

    public DialogNodeRandom( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.Random;
        Chances = new List<float>( 4 );
    }

    public DialogNodeRandom( DialogNodeRandom node )
        : base( node )
    {
        Type = NodeType.Random;
        Chances = node.Chances;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeRandom( this );
    }

    public override void OnStartNode( Dialog dialog )
    {
        base.OnStartNode( dialog );
        // Builds cumulative bounds, so band i runs from tempChance[i] up to tempChance[i+1];
        // Chances [30, 50, 20] give [0, 30, 80, 100].
        var tempChance = new List<float>();

        tempChance.Add( 0 );

        float progress = 0;

        for ( int i = 0; i < Chances.Count; i++ )
        {
            progress += Chances[i];
            tempChance.Add( progress );
        }

        // The roll is an integer from 0 to 99, so a roll of 45 falls in band 1 (30 to 80) and
        // selects Targets[1]. If no band holds the roll, as when the chances sum below 100, index
        // 0 is kept.
        int chance = UnityEngine.Random.Range( 0, 100 );

        int selectedIndex = 0;
        for ( int i = 1; i < tempChance.Count; i++ )
        {
            if ( tempChance[i] > chance && tempChance[i - 1] <= chance )
            {
                selectedIndex = i - 1;
            }
        }

        DialogController.Instance.CurrentDialog.SetNextNode( Targets[selectedIndex] );
    }
}
