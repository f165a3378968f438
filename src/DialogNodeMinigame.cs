/*
 * A dialog node that runs a minigame from mainText, a tries count and a list of steps. OnStartNode
 * shows the minigame root and loads the game with MinigameWon and MinigameLost as callbacks. Each
 * callback hides the root again and moves to Targets[0] on a win or Targets[1] on a loss. For
 * localisation, mainText is field f1, and all step texts are packed into the single field f2,
 * which SetTextField unpacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogNodeMinigame : DialogNodeBase {
    public string mainText;
    public int tries;

    public List<MinigameStep> stepList;
    private int editingStep;

    public DialogNodeMinigame() {
        Type = NodeType.Minigame;

        stepList = new List<MinigameStep>();
        tries = 3;
        mainText = string.Empty;
    }

    public DialogNodeMinigame(DialogNodeBase node) : base(node) {
        Type = NodeType.Minigame;

        stepList = new List<MinigameStep>();
        tries = 3;
        mainText = string.Empty;
    }

    /// <summary>
    /// stepList is a new list holding the source node's steps.
    /// </summary>
    public DialogNodeMinigame(DialogNodeMinigame node) : base(node)
    {
        Type = NodeType.Minigame;
        stepList = new List<MinigameStep>(node.stepList);
        mainText = node.mainText;
        tries = node.tries;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeMinigame(this);
    }

    public override List<string> GetTextKeys()
    {
        List<string> keys = new List<string>();
        keys.Add("n" + Id + "_f1");
        keys.Add("n" + Id + "_f2");

        return keys;
    }

    public override void CollectTextFields(ref Dictionary<string, string> arr, ref List<int> nodeIDs, Dialog dialog, DialogNodeState state)
    {
        if (nodeIDs.Contains(Id))
        {
            nodeIDs.RemoveAt(nodeIDs.IndexOf(Id));

            if (State == state || state == DialogNodeState.Any)
            {
                string steps = string.Empty;
                for (int i = 0; i < stepList.Count; i++)
                {
                    // Each step is written as " s{index}^{text} |"; steps a and b give " s0^a |
                    // s1^b |", and dropping the last character then leaves " s0^a | s1^b ".
                    steps += " s" + i + "^" + stepList[i].stepText + " |";
                }

                // With an empty stepList, steps stays empty.
                if (steps.Length > 0)
                    steps = steps.Remove(steps.Length - 1, 1);

                arr.Add("d" + dialog.Id + "_n" + Id + "_f1", mainText);
                arr.Add("d" + dialog.Id + "_n" + Id + "_f2", steps);
            }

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
        if (fieldKey == "f1")
        {
            mainText = fieldValue;
        }
        if (fieldKey == "f2")
        {
            try
            {
                // Reverses the packing from CollectTextFields: splitting " s0^a | s1^b " on '|'
                // gives " s0^a " and " s1^b ". Each piece is split on '^', " s" is removed from
                // the first part to get the index, and trailing spaces are trimmed from the text,
                // so step 0 becomes "a".
                string[] textField = fieldValue.Split("|".ToCharArray());
                foreach (string field in textField)
                {
                    string[] value = field.Split("^".ToCharArray());
                    int key = int.Parse(value[0].Replace(" s", string.Empty));
                    // An index at or beyond stepList.Count is skipped, so this field cannot add
                    // steps.
                    if (stepList.Count > key)
                    {
                        stepList[key].stepText = value[1].TrimEnd(' ');
                    }
                }
            } catch (Exception)
            {
                // A parse error, such as a piece without '^' or a non-numeric index, ends the
                // loop, and steps already updated keep their new text.
                Debug.Log("FAILED TO PARSE MINIGAME! Field_key: " + Id + "_" + fieldKey + "  value: " + fieldValue);
            }
        }
    }

    public override void OnStartNode(Dialog dialog)
    {
        base.OnStartNode(dialog);
        DialogController.Instance.DialogHud.minigameRoot.SetActive(true);
        DialogController.Instance.DialogHud.minigame.LoadMinigame(mainText, tries, stepList, MinigameWon, MinigameLost);
    }

    private void MinigameWon()
    {
        DialogController.Instance.DialogHud.minigameRoot.SetActive(false);
        DialogController.Instance.CurrentDialog.SetNextNode(Targets[0]);
    }

    private void MinigameLost()
    {
        DialogController.Instance.DialogHud.minigameRoot.SetActive(false);
        DialogController.Instance.CurrentDialog.SetNextNode(Targets[1]);
    }
}
