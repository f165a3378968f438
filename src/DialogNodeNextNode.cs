/*
 * A dialog node that closes the current dialog on the event map. It clears the answers, records
 * the dialog as completed and reports it. It then either autosaves and calls
 * EventMapController.SetNextNode at once, shows the next-point button, or shows the final replica.
 */
using UnityEngine;

public class DialogNodeNextNode : DialogNodeBase {
    public bool moveInstantly;

    public DialogNodeNextNode() {
        Type = NodeType.NextNode;
        moveInstantly = false;
    }

    public DialogNodeNextNode(DialogNodeBase node) : base(node) {
        Type = NodeType.NextNode;
        moveInstantly = false;
    }

    public DialogNodeNextNode(DialogNodeNextNode node) : base(node) {
        Type = NodeType.NextNode;
        moveInstantly = node.moveInstantly;
    }

    public override DialogNodeBase Duplicate() {
        return new DialogNodeNextNode(this);
    }

    public override void OnStartNode(Dialog dialog)
    {
        DialogController.Instance.DialogHud.answerPanel.ClearAnswers();
        SaveController.Instance.CurrentInfo.achievementStats.CheckCompletedDialog(dialog.Id);
        if (StarStoryAnalytics.Instance != null)
        {
            StarStoryAnalytics.Instance.SendNodeComplete(dialog.Name);
        }

        // Moving on at once happens when moveInstantly is set or the dialog has isSkipDialog;
        // otherwise an empty finalReplica shows the button and a non-empty one shows the final
        // replica.
        if (moveInstantly || dialog.isSkipDialog) {
            //save before going to next point
            if (!EventMapController.Instance.blockAutosave) {
                EventMapController.Instance.GameSavingProcedure("autosave", true);
            }
            else {
                EventMapController.Instance.blockAutosave = false;
            }

            EventMapController.Instance.SetNextNode();
			if (EventMapController.Instance.journeyCharAnimator != null) {
				EventMapController.Instance.journeyCharAnimator.StartFlying();
            }
        } else if (string.IsNullOrEmpty(dialog.finalReplica)) {
            EventMapController.Instance.ShowNextNodeButton();
        } else {
            DialogController.Instance.ShowFinalReplica();
        }
    }
}
