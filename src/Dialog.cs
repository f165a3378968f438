/*
 * Holds a dialog as an XML-serializable graph of nodes addressed by integer Id, with node 0 as the
 * entry point. Starting or advancing the dialog looks a node up and calls its OnStartNode, and
 * nodes call SetNextNode to move on. Text fields are gathered into, and written back from, keys
 * built from dialog and node ids. Editor-side helpers hand out new node ids and track the keys of
 * deleted nodes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

[System.Serializable]
public class Dialog: IDataBase 
{
	public int Id;
	public string Name;
	public string DialogImagePath;
    public string CharacterReplica;
    public string finalReplica;
    public bool isSkipDialog;
	public List<DialogNodeBase> Nodes;

	private int _currentNode;

    private DialogNodeState State;
    private int currentMaxID;

    private List<string> deletedNodes = new List<string>();

    public Dialog()
    {
        Id = 0;
        Name = string.Empty;
        _currentNode = 0;
        isSkipDialog = false;
        State = DialogNodeState.None;
    }

    /// <summary>
    /// Assigns field references, so the copy shares the same Nodes and deletedNodes lists with the
    /// source; it then recomputes currentMaxID from those nodes.
    /// </summary>
    public Dialog(Dialog dialog)
    {
        Id = dialog.Id;
        Name = dialog.Name;
        DialogImagePath = dialog.DialogImagePath;
        CharacterReplica = dialog.CharacterReplica;
        finalReplica = dialog.finalReplica;
        Nodes = dialog.Nodes;
        deletedNodes = dialog.deletedNodes;
        isSkipDialog = dialog.isSkipDialog;
        _currentNode = dialog._currentNode;
        CalculateMaxID();
    }

    public void CalculateMaxID()
    {
        currentMaxID = 0;
        foreach (var node in Nodes)
        {
            if (currentMaxID < node.Id)
            {
                currentMaxID = node.Id;
            }
        }
    }

    public void SetState(DialogNodeState st)
    {
        State = st;
    }

    /// <summary>
    /// Returns one above the highest id seen, so a maximum of 7 gives 8; this relies on
    /// CalculateMaxID having run, which here only the copy constructor does.
    /// </summary>
    public int GetNewNodeID()
    {
        currentMaxID++;
        return currentMaxID;
    }

    public List<string> GetDeletedNodes()
    {
        return deletedNodes;
    }

    public void ClearDeletedNodes()
    {
        deletedNodes.Clear();
    }

    public void AddNodeToDelete(string nodeKey)
    {
        deletedNodes.Add(nodeKey);
    }

	public string GetIconPath()
	{
		return string.Empty;
	}

	public string GetDescription()
	{
		return string.Empty;
	}

    public void ResetNodesState()
    {
        foreach(var node in Nodes)
        {
            node.State = DialogNodeState.None;
        }
    }

    /// <summary>
    /// Dialog-level texts are added only when this dialog's State equals the requested state, under
    /// keys such as d3_f1; node texts are collected by walking from node 0.
    /// </summary>
    public Dictionary<string, string> CollectTextFields(ref List<int> nodeIDs, DialogNodeState state)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        if (State == state)
        {
            dict.Add("d" + Id + "_f1", Name);
            dict.Add("d" + Id + "_f2", CharacterReplica);
            dict.Add("d" + Id + "_f3", finalReplica);
        }
        FindNode(0).CollectTextFields(ref dict, ref nodeIDs, this, state);
        return dict;
    }

	public int GetId()
	{
		return Id;
	}

	public string GetName()
	{
		return Language.Get (Name);
	}

	public IDataBase ChangeType()
	{
		return this;
	}

	public DialogNodeBase FindNode(int id)
	{
		foreach(var node in Nodes)
		{
			if (node.Id == id)
				return node;
		}
		return null;
	}

	/// <summary>
	/// Keys f1 to f3 set the dialog's own texts. A key such as n12_x is split on the underscore,
	/// the id 12 is parsed from the text after n, and x is passed to that node; unknown ids are
	/// ignored.
	/// </summary>
	public void SetTextField(string key, string value)
	{
		if (key == "f1")
		{
			Name = value;
		}
        else if (key == "f2")
        {
            CharacterReplica = value;
        }
        else if (key == "f3")
        {
            finalReplica = value;
        }
        else if (key[0] == 'n')
        {
            string[] info = key.Split("_".ToCharArray());
            int id = int.Parse(info[0].Remove(0, 1).Trim());
            DialogNodeBase node = FindNode(id);
            if (node != null)
            {
                node.SetTextField(info[1], value);
            }
        }
	}

	/// <summary>
	/// Always restarts at node 0, which must exist.
	/// </summary>
	public void OnStartDialog()
	{
		_currentNode = 0;
		DialogNodeBase dialogNode = FindNode (_currentNode);
		dialogNode.OnStartNode (this);
	}

	public void SetNextNode(int id)
	{
		_currentNode = id;
		DialogNodeBase dialogNode = FindNode (_currentNode);
        if (dialogNode != null)
        {
            dialogNode.OnStartNode(this);
        }
        else
        {
            Debug.LogError("Error node Id: "+id+" in dialog:"+GetName());
        }
	}

	/// <summary>
	/// XmlSerializer writes and reads only public fields and properties, so _currentNode, State,
	/// currentMaxID and deletedNodes are not kept across a round trip.
	/// </summary>
	public string Serialize()
	{
		XmlSerializer xmlS = new XmlSerializer(typeof(Dialog));
		StringWriter textWr = new StringWriter();
		xmlS.Serialize(textWr, this);
		return textWr.ToString();
	}
	public static Dialog DeSerialize(string info)
	{
		XmlSerializer xmlSer = new XmlSerializer (typeof(Dialog));
		using (TextReader textReader = new StringReader (info))
		{
			return (Dialog)xmlSer.Deserialize (textReader);
		}
	}
}
