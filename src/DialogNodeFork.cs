/*
 * A branching dialog node whose exits are a list of choices, each with an image path, text, a
 * passedResID and the Id of the node it leads to. OnStartNode hands the choice list and the node
 * itself to ShowFork. ChoiseMade closes the fork and moves the dialog to whichever node Id it
 * receives. Each choice's text is keyed by its index: f0, f1 and so on.
 */
using System.Collections.Generic;

[System.Serializable]
public class ForkChoise
{
	public string imgPath;
	public string choiseText;
	public int passedResID;
	public int targetNodeID;
}

public class DialogNodeFork : DialogNodeBase
{
	public List<ForkChoise> choiseList;

	public DialogNodeFork()
	{
		Type = NodeType.Fork;
		choiseList = new List<ForkChoise>();
	}

	public DialogNodeFork(DialogNodeBase node) : base(node)
	{
		Type = NodeType.Fork;
		choiseList = new List<ForkChoise>();
	}

	public DialogNodeFork(DialogNodeFork node) : base(node)
	{
		Type = NodeType.Fork;
		// Each choice is copied into a new ForkChoise, so editing a duplicate's choices leaves the
		// source's unchanged.
		choiseList = node.choiseList.ConvertAll(c => new ForkChoise { imgPath = c.imgPath, choiseText = c.choiseText, passedResID = c.passedResID, targetNodeID = c.targetNodeID });
	}

	public override DialogNodeBase Duplicate()
	{
		return new DialogNodeFork(this);
	}

	public override void OnStartNode(Dialog dialog)
	{
		base.OnStartNode(dialog);
		DialogController.Instance.DialogHud.ShowFork(choiseList, this);
	}

	public void ChoiseMade(int nodeID)
	{
		base.OnCompleteNode();
		DialogController.Instance.DialogHud.CloseFork();
		DialogController.Instance.CurrentDialog.SetNextNode(nodeID);
	}

	public override List<string> GetTextKeys()
	{
		List<string> keys = new List<string>();

		for (int i = 0; i < choiseList.Count; i++)
		{
			keys.Add("n" + Id + "_f" + i);
		}

		return keys;
	}

	public override void CollectTextFields(ref Dictionary<string, string> arr, ref List<int> nodeIDs, Dialog dialog, DialogNodeState state)
	{
		if (nodeIDs.Contains(Id))
		{
			nodeIDs.RemoveAt(nodeIDs.IndexOf(Id));

			if (State == state || state == DialogNodeState.Any)
			{
				for (int i = 0; i < choiseList.Count; i++)
				{
					arr.Add("d" + dialog.Id + "_n" + Id + "_f" + i, choiseList[i].choiseText);
				}
			}

			// The walk follows Targets only, not each choice's targetNodeID.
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

    public override void SetTextField(string fieldKey, string fieldValue)
    {
        // For example, key f2 becomes 2 and sets the third choice's text; an index of Count or
        // more is ignored.
        if (fieldKey.ToCharArray()[0] == 'f')
        {
            fieldKey = fieldKey.Remove(0, 1);

            if (int.Parse(fieldKey) < choiseList.Count)
            {
                choiseList[int.Parse(fieldKey)].choiseText = fieldValue;
            }
        }
    }
}
