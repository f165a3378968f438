public class DialogNodeEnd : DialogNodeBase
{
    public DialogNodeEnd()
    {
        Type = NodeType.End;
    }

    public DialogNodeEnd(DialogNodeBase node) : base(node)
    {
        Type = NodeType.End;
    }

    public DialogNodeEnd(DialogNodeEnd node) : base(node)
    {
        Type = NodeType.End;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeEnd(this);
    }

    /// <summary>
    /// Ends the dialog without choosing a next node: it clears the answer panel, reports
    /// completion, records achievement progress and shows the next-stop button.
    /// </summary>
    public override void OnStartNode(Dialog dialog)
    {
        base.OnStartNode(dialog);

        // Analytics may be absent, so it is guarded for null.
        if (StarStoryAnalytics.Instance != null) {
            StarStoryAnalytics.Instance.SendNodeComplete(dialog.Name);
        }
        DialogController.Instance.DialogHud.answerPanel.ClearAnswers();
        DialogController.Instance.DialogHud.answerPanel.ResetStartPos();
        UnityEngine.Debug.Log("Current Node: "+(EventMapController.Instance.CurrentNode != null));
        SaveController.Instance.CurrentInfo.achievementStats.CheckCompletedDialog(dialog.Id);
        EventMapController.Instance.ShowNextNodeButton();
    }
}
