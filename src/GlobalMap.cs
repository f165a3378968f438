/*
 * Map data: a list of nodes, each with a completion state, layout fields (rect, colour,
 * positions), an event, target indices, a price and a speed. Also here are a small save record of
 * node ID and state, and a plain holder for an exit selection with start and end positions.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GlobalMap
{
    public List<GlobalMapNode> Nodes;

    public GlobalMap()
    {
        Nodes = new List<GlobalMapNode>(4);
    }

    /// <summary>
    /// Assigns the list reference, so both maps share one Nodes list, and changes through either
    /// map affect the other.
    /// </summary>
    public GlobalMap(GlobalMap map)
    {
        Nodes = map.Nodes;
    }
}

[System.Serializable]
public class GlobalMapNodeSave
{
    public int Id;
    public NodeState State;

    public GlobalMapNodeSave()
    {
        Id    = 0;
        State = NodeState.UnComplete;
    }

    public GlobalMapNodeSave(GlobalMapNodeSave save)
    {
        Id    = save.Id;
        State = save.State;
    }
}

[System.Serializable]
public class GlobalMapNode 
{
    public NodeState State;
    public int Id;
    public Rect Rect;
    public Color32 Color;
    public Vector2 Position;
    public Vector2 RectPosition;
    public EventSettings Event;
    public List<int> TargetIndex;
    public int NodePrice;
    public int NodeSpeed;

    private Vector2 _scroll;

    public GlobalMapNode() 
    {
        Event            = new EventSettings();
        TargetIndex = new List<int>(4);
        Color = UnityEngine.Color.white;
        // New nodes start white, with price 1 and speed 5.
        NodePrice = 1;
        NodeSpeed = 5;
    }

    /// <summary>
    /// State, Position and RectPosition are not copied and keep their defaults. TargetIndex is the
    /// same list object as the source node's.
    /// </summary>
    public GlobalMapNode(GlobalMapNode node)
    {
        Id          = node.Id;
        Rect        = node.Rect;
        Event       = node.Event;
        TargetIndex = node.TargetIndex;
        Color       = node.Color;
        NodePrice = node.NodePrice;
        NodeSpeed = node.NodeSpeed;
    }

    /// <summary>
    /// Complete is accepted only when the node's event type is Save. For example,
    /// SetState(Complete) on any other event type stores UnComplete, while every other state is
    /// stored as given.
    /// </summary>
    public void SetState(NodeState state)
    {
        if (state == NodeState.Complete && Event.Type != GameEventType.Save)
        {
            State = NodeState.UnComplete;
        }
        else
        {
            State = state;
        }
    }
}

public class SelectExit
{
    public int NodeId;
    public int ExitId;
    public Vector3 StartPosition;
    public Vector3 EndPosition;
}
