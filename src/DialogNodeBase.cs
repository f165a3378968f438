/*
 * Common base for nodes in a dialog graph: each node has an Id, exits in Targets that hold the Ids
 * of the nodes that follow, a Type tag and a Rect. Subclasses override the empty lifecycle hooks
 * to act when the dialog reaches them, and several end by calling SetNextNode on the current
 * dialog with one of their Targets. Duplicate and the copy constructors clone nodes, and
 * ChangeType swaps a node for the class its Type names. CollectTextFields, GetTextKeys and
 * SetTextField move node text out to keyed string tables and back in.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// XmlInclude lets XmlSerializer write and read each listed subclass wherever a DialogNodeBase is
/// expected; a class missing from this list cannot be serialized through a base-typed reference.
/// </summary>
[Serializable]
[XmlInclude(typeof(DialogNodeAddEffect))]
[XmlInclude(typeof(DialogNodeReplica))]
[XmlInclude(typeof(DialogNodeTrophy))]
[XmlInclude(typeof(DialogNodeSwitchJourneyMode))]
[XmlInclude(typeof(DialogNodeAnswer))]
[XmlInclude(typeof(DialogNodeHaveItem))]
[XmlInclude(typeof(DialogNodeSwitchParallax))]
[XmlInclude(typeof(DialogNodeAddItem))]
[XmlInclude(typeof(DialogNodeMinigame))]
[XmlInclude(typeof(DialogNodeUI))]
[XmlInclude(typeof(DialogNodeStartNewDialog))]
[XmlInclude(typeof(DialogNodeRandom))]
[XmlInclude(typeof(DialogNodeInstantiate))]
[XmlInclude(typeof(DialogNodeFork))]
[XmlInclude(typeof(DialogNodeHaveGold))]
[XmlInclude(typeof(DialogNodeReestablishParametr))]
[XmlInclude(typeof(DialogNodeAddGold))]
[XmlInclude(typeof(DialogNodeNextNode))]
[XmlInclude(typeof(DialogNodeCase))]
[XmlInclude(typeof(DialogNodeStart))]
[XmlInclude(typeof(DialogNodeGoHome))]
[XmlInclude(typeof(DialogNodeStartBattle))]
[XmlInclude(typeof(DialogNodeOpenCase))]
[XmlInclude(typeof(DialogNodeRevertToLastPoint))]
[XmlInclude(typeof(DialogNodeEnd))]
public class DialogNodeBase
{
    public int Id;
    public DialogNodeState State;
    /// <summary>
    /// Exits by position: subclasses read index 0 and index 1 as their first and second outcomes,
    /// and each value is another node's Id.
    /// </summary>
    public List<int> Targets;
    public NodeType Type;
    public Rect Rect;

    Vector2 _scroll;


    /// <summary>
    /// Members are numbered in order from 0, except that AddGold is fixed at 6 and HaveItem at 8.
    /// That leaves 5 and 7 unused, and each member after HaveItem counts up from 9, so inserting a
    /// member without an explicit value shifts the numbers of those after it.
    /// </summary>
    public enum NodeType
    {
        Base,
        Answer,
        Replica,
        AddEffect,
        AddItem,
        AddGold = 6,
        HaveItem = 8,
        HaveGold,
        ReestablishParametr,
        StartBattle,
        OpenCase,
        Start,
        End,
        RevertToLastPoint,
        Random,
        StartNewDialog,
        GoHome,
        NextNode,
        Trophy,
        SwitchJourneyMode,
        SwitchParallax,
        CaseNode,
        Minigame,
        UIManagement,
        Instantiate,
        Fork
    }

    public DialogNodeBase()
    {
        Id = 0;
        State = DialogNodeState.None;
        // Targets starts empty, so SetExit has nothing to index until exits are added.
        Targets = new List<int>(4);
        Type = NodeType.Base;
        Rect = new Rect();
    }

    /// <summary>
    /// Targets is copied, so changing exits on one node leaves the other's as they are.
    /// </summary>
    public DialogNodeBase(DialogNodeBase node)
    {
        State = node.State;
        Id = node.Id;
        Targets = new List<int>(node.Targets);
        Type = node.Type;
        // Rect is a struct, so the copy gets its own value.
        Rect = node.Rect;
    }

    /// <summary>
    /// Subclasses override this to call their own copy constructor, so a duplicate keeps its
    /// subclass data; this version keeps only the base fields.
    /// </summary>
    public virtual DialogNodeBase Duplicate()
    {
        return new DialogNodeBase(this);
    }

    /// <summary>
    /// Returns a node whose class matches this node's Type. A node that already has that class is
    /// returned as is; any other is rebuilt through the matching converting constructor. For
    /// example, with Type set to Answer and a DialogNodeReplica passed in, the result is a new
    /// DialogNodeAnswer that keeps Id, State, Targets and Rect but has empty Text.
    /// </summary>
    public DialogNodeBase ChangeType(DialogNodeBase node)
    {
        switch (Type)
        {
            // A Type of Base returns this node, not the argument.
            case NodeType.Base:
                return this;
            case NodeType.Start:
                if (!(node is DialogNodeStart))
                {
                    return new DialogNodeStart(node);
                }
                return node;
            case NodeType.End:
                if (!(node is DialogNodeEnd))
                {
                    return new DialogNodeEnd(node);
                }
                return node;
            case NodeType.Minigame:
                if (!(node is DialogNodeMinigame))
                {
                    return new DialogNodeMinigame(node);
                }
                return node;
            case NodeType.UIManagement:
                if (!(node is DialogNodeUI))
                {
                    return new DialogNodeUI(node);
                }
                return node;
            case NodeType.Instantiate:
                if (!(node is DialogNodeInstantiate))
                {
                    return new DialogNodeInstantiate(node);
                }
                return node;
            case NodeType.Fork:
                if (!(node is DialogNodeFork))
                {
                    return new DialogNodeFork(node);
                }
                return node;
            case NodeType.AddItem:
                if (!(node is DialogNodeAddItem))
                {
                    return new DialogNodeAddItem(node);
                }
                return node;
            case NodeType.AddGold:
                if (!(node is DialogNodeAddGold))
                {
                    return new DialogNodeAddGold(node);
                }
                return node;
            case NodeType.GoHome:
                if (!(node is DialogNodeGoHome))
                {
                    return new DialogNodeGoHome(node);
                }
                return node;
            case NodeType.NextNode:
                if (!(node is DialogNodeNextNode))
                {
                    return new DialogNodeNextNode(node);
                }
                return node;
            case NodeType.CaseNode:
                if (!(node is DialogNodeCase))
                {
                    return new DialogNodeCase(node);
                }
                return node;
            case NodeType.AddEffect:
                if (!(node is DialogNodeAddEffect))
                {
                    return new DialogNodeAddEffect(node);
                }
                return node;
            case NodeType.HaveItem:
                if (!(this is DialogNodeHaveItem))
                {
                    return new DialogNodeHaveItem(node);
                }
                return node;
            case NodeType.HaveGold:
                if (!(node is DialogNodeHaveGold))
                {
                    return new DialogNodeHaveGold(node);
                }
                return node;
            case NodeType.Replica:
                if (!(node is DialogNodeReplica))
                {
                    return new DialogNodeReplica(node);
                }
                return node;
            case NodeType.Answer:
                if (!(node is DialogNodeAnswer))
                {
                    return new DialogNodeAnswer(node);
                }
                return node;
            case NodeType.ReestablishParametr:
                if (!(node is DialogNodeReestablishParametr))
                {
                    return new DialogNodeReestablishParametr(node);
                }
                return node;
            case NodeType.StartBattle:
                if (!(node is DialogNodeStartBattle))
                {
                    return new DialogNodeStartBattle(node);
                }
                return node;
            case NodeType.OpenCase:
                if (!(node is DialogNodeOpenCase))
                {
                    return new DialogNodeOpenCase(node);
                }
                return node;
            case NodeType.RevertToLastPoint:
                if (!(node is DialogNodeRevertToLastPoint))
                {
                    return new DialogNodeRevertToLastPoint(node);
                }
                return node;
            case NodeType.Random:
                if (!(node is DialogNodeRandom))
                {
                    return new DialogNodeRandom(node);
                }
                return node;
            case NodeType.StartNewDialog:
                if (!(node is DialogNodeStartNewDialog))
                {
                    return new DialogNodeStartNewDialog(node);
                }
                return node;
            case NodeType.Trophy:
                if (!(node is DialogNodeTrophy))
                {
                    return new DialogNodeTrophy(node);
                }
                return node;
            case NodeType.SwitchJourneyMode:
                if (!(node is DialogNodeSwitchJourneyMode))
                {
                    return new DialogNodeSwitchJourneyMode(node);
                }
                return node;
            case NodeType.SwitchParallax:
                if (!(node is DialogNodeSwitchParallax))
                {
                    return new DialogNodeSwitchParallax(node);
                }
                return node;
            // Any value without a case, such as the unused numbers 5 and 7, returns the argument
            // unchanged.
            default:
                return node;
        }
    }

    /// <summary>
    /// Depth-first walk over the graph: nodeIDs holds the Ids still to visit, and removing this
    /// node's Id before following Targets keeps a cycle from revisiting it. A node whose Id is
    /// absent is skipped, along with nodes reached only through it, and targets for which FindNode
    /// returns null are skipped too. Subclasses add their text to arr before recursing, and
    /// Dictionary.Add throws on a key already present.
    /// </summary>
    public virtual void CollectTextFields(ref Dictionary<string, string> arr, ref List<int> nodeIDs, Dialog dialog, DialogNodeState state)
    {
        if (nodeIDs.Contains(Id))
        {
            nodeIDs.RemoveAt(nodeIDs.IndexOf(Id));
            foreach (int id in Targets)
            {
                DialogNodeBase node = dialog.FindNode(id);
                if (node != null)
                {
                    node.CollectTextFields(ref arr, ref nodeIDs, dialog, state);
                }
            }
        }
    }


    /// <summary>
    /// Base nodes have no text; subclasses return keys of the form n{Id}_f{field}.
    /// </summary>
    public virtual List<string> GetTextKeys()
    {
        List<string> keys = new List<string>();

        return keys;
    }

    /// <summary>
    /// Ignores every key; subclasses match the field part of the key, such as f1.
    /// </summary>
    public virtual void SetTextField(string fieldKey, string fieldValue)
    {
    }

    /// <summary>
    /// exitId must be below Targets.Count or the List indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public void SetExit(int exitId, int nodeId)
    {
        Targets[exitId] = nodeId;
    }

    /// <summary>
    /// The hooks are empty here, so subclasses can call the base version first with no effect.
    /// </summary>
    public virtual void OnStartNode(Dialog dialog)
    {
    }

    public virtual void OnUpdateNode()
    {
    }

    public virtual void OnCompleteNode()
    {
    }

    public virtual void OnFailNode()
    {
    }
}
