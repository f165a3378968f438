/*
 * Defines the chapter parts and a Unity map node component. Each node holds its id, state, price,
 * speed, icon, dialog id and the ids of its forward, left and right neighbours.
 */
using UnityEngine;

public enum ChapterPart
{
    chapterStart,
    chapterMiddle,
    chapterEnd,
    chapterResources,
    test5,
    test6,
    endTutorialPart1,
    endTutorialPart2,
    endTutorialPart3
}

public class MapNode : MonoBehaviour
{
    public NodeState State;
    public int Id;

    public string NodeName;

    public int dialogID;

    public bool isSave = false;

    public int NodePrice;

    public float NodeSpeed;

    public int rightBranchNode;
    public int leftBranchNode;
    public int forwardNode;

    public NodeIcon icon;
    public bool isSwitchBack = false;
    public string backPrefab;

    /// <summary>
    /// Excluded from XML serialization, so the scene transform is not written with the node data.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Transform basePoint;
    public ChapterPart chapterPart;
    
    public MapNode(int id)
    {
        icon = NodeIcon.regular;
        Id = id;
        State = NodeState.UnComplete;
        chapterPart = ChapterPart.chapterMiddle;
        NodePrice = 1;
        NodeSpeed = 5f;
    }

    /// <summary>
    /// Leaves State at its default value, and sets the three branch ids to -1.
    /// </summary>
    public MapNode()
    {
        icon = NodeIcon.regular;
        Id = -1;
        chapterPart = ChapterPart.chapterMiddle;
        NodePrice = 1;
        NodeSpeed = 5f;

        // The int constructor does not do this, so its branch ids stay at 0.
        rightBranchNode = leftBranchNode = forwardNode = -1;
    }

    /// <summary>
    /// Copies only Id, NodePrice and NodeSpeed; all other fields keep their defaults.
    /// </summary>
    public MapNode(MapNode node)
    {
        Id = node.Id;
        NodePrice = node.NodePrice;
        NodeSpeed = node.NodeSpeed;
    }
}
