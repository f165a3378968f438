/// <summary>
/// A dialog node that shows a trophy for caseID: OnStartNode passes OnCompleteNode to ShowTrophy as
/// its callback. OnCompleteNode clears and resets the answer panel, closes the trophy dialog and
/// moves to Targets[0]. Converting another node sets caseID to 0, while the copy constructor keeps
/// it.
/// </summary>
public class DialogNodeCase : DialogNodeBase
{
    public int caseID;

    public DialogNodeCase()
    {
        Type = NodeType.CaseNode;
        caseID = 0;
    }

    public DialogNodeCase(DialogNodeBase node) : base(node)
    {
        Type = NodeType.CaseNode;
        caseID = 0;
    }

    public DialogNodeCase(DialogNodeCase node) : base(node)
    {
        Type = NodeType.CaseNode;
        caseID = node.caseID;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeCase(this);
    }

    public override void OnStartNode(Dialog dialog)
    {
        base.OnStartNode(dialog);
        DialogController.Instance.DialogHud.ShowTrophy(caseID, OnCompleteNode);
    }

    public override void OnCompleteNode()
    {
        base.OnCompleteNode();
        DialogController.Instance.DialogHud.answerPanel.ClearAnswers();
        DialogController.Instance.DialogHud.answerPanel.ResetStartPos();
        DialogController.Instance.DialogHud.CloseTrophyDialog();
        DialogController.Instance.CurrentDialog.SetNextNode(Targets[0]);
    }
}
