/*
 * Holds the global map as a list of branches, each an ordered list of MapNodes. A branch is
 * identified by the id of its first node. A lazily created singleton loads the map as XML from the
 * database on first access, and Save writes it back the same way. Node ids come from lastID, which
 * is serialized with the map so ids keep growing across loads. A branch is attached to a parent by
 * storing its head id in the parent's left or right branch field.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[System.Serializable]
public class Branch
{
    public List<MapNode> nodeList = new List<MapNode>();

    public Branch()
    {
    }
}

[System.Serializable]
public class GlobalMapNew
{
    static GlobalMapNew instance;
    public List<Branch> branchList;

    public int lastID;

    public static GlobalMapNew Instance
    {
        get
        {
            // The first access to Instance connects to the database and deserializes the stored
            // map. Later accesses reuse that object until the process restarts.
            if (instance == null) instance = GlobalMapNew.Load();
            return instance;
        }
    }

    public GlobalMapNew()
    {
        lastID = 0;
        branchList = new List<Branch>();
    }

    /// <summary>
    /// Post-increment returns the current value and then advances it. For example, with lastID 7
    /// this returns 7 and leaves 8.
    /// </summary>
    public int GetNewID()
    {
        return lastID++;
    }

    /// <summary>
    /// The new branch gets one head node with the next id, and the parent records that id on the
    /// chosen side. The parent itself is not added to the new branch.
    /// </summary>
    public Branch CreateNewBranch(MapNode parentNode, bool isLeft)
    {
        Branch branch = new Branch();
        MapNode newNode = new MapNode(lastID++);
        if (isLeft == true)
        {
            parentNode.leftBranchNode = newNode.Id;
        }
        else
        {
            parentNode.rightBranchNode = newNode.Id;
        }
        branch.nodeList.Add(newNode);
        branchList.Add(branch);
        return branch;
    }

    /// <summary>
    /// The main branch is taken to be the first entry of branchList.
    /// </summary>
    public Branch GetMainBranch()
    {
        return branchList[0];
    }

    /// <summary>
    /// Skips empty branches and returns the first branch whose head node has headID, or null if
    /// there is none.
    /// </summary>
    public Branch GetBranch(int headID)
    {
        for (int i = 0; i < branchList.Count; i++)
        {
            if (branchList[i].nodeList.Count > 0 && branchList[i].nodeList[0].Id == headID)
            {
                return branchList[i];
            }
        }
        return null;
    }

    public void SaveToDB()
    {
        Save();
    }

    public string Serialize()
    {
        var serializer = new XmlSerializer(typeof(GlobalMapNew));
        var sw = new StringWriter();
        serializer.Serialize(sw, this);
        return sw.ToString();
    }

    public static GlobalMapNew DeSerialize(string info)
    {
        var deserializer = new XmlSerializer(typeof(GlobalMapNew));
        using (TextReader reader = new StringReader(info))
        {
            return (GlobalMapNew)deserializer.Deserialize(reader);
        }
    }

    public void Save()
    {
        string info = Serialize();
        DataBaseManager.Connect();
        DataBaseManager.PostgreManager.UpdateGlobalMap(info);
    }

    public static GlobalMapNew Load()
    {
        DataBaseManager.Connect();
        string info = DataBaseManager.GetGlobalMap();
        return DeSerialize(info);
    }

    /// <summary>
    /// Removes only the first branch whose head has headID. The parent node's branch id fields are
    /// not changed here.
    /// </summary>
    public void DeleteBranch(int headID)
    {
        for (int i = 0; i < branchList.Count; i++)
        {
            if (branchList[i].nodeList.Count > 0 && branchList[i].nodeList[0].Id == headID)
            {
                branchList[i].nodeList.Clear();
                branchList.RemoveAt(i);
                break;
            }
        }
    }
}

[System.Serializable]
public class GlobalMapEventUnit
{
    public float CurrentHp;
    public float MaxHp;
    public int Gold;

    /// <summary>
    /// The 4 is only the list's starting capacity, not a limit on item count.
    /// </summary>
    public List<Item> UnitItems = new List<Item>(4);

    public GlobalMapEventUnit()
    {
    }

    public void Update()
    {
    }
}
