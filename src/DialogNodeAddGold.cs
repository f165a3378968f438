/// <summary>
/// When the node starts, adds Gold to the player's ScramCurrent parameter, pushes a popup message
/// and moves to the first target; a negative Gold subtracts.
/// </summary>
public class DialogNodeAddGold : DialogNodeBase
{
	public int Gold;

	public DialogNodeAddGold() : base()
	{
		Type = NodeType.AddGold;
		Gold = 0;
	}

	public DialogNodeAddGold(DialogNodeBase node): base(node)
	{
        Type = NodeType.AddGold;
        Gold = 0;
	}

    public DialogNodeAddGold(DialogNodeAddGold node) : base(node)
    {
        Type = NodeType.AddGold;
        Gold = node.Gold;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeAddGold(this);
    }

	public override void OnStartNode(Dialog dialog)
	{
		base.OnStartNode (dialog);
		EventMapController.Instance.Player.Parametrs.AddParametr (UnitParametrs.ScramCurrent, Gold);
		// Only pushes the message; unlike the effect node, this node does not call ShowMessages.
		EventMapController.Instance.journeyPopup.PushMessage (UnitParametrs.ScramCurrent, Gold);
	    DialogController.Instance.CurrentDialog.SetNextNode(Targets[0]);
	}
}
