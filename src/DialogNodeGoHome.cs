/// <summary>
/// A dialog node that, when reached, calls EventMapController.OnReturnToHouse and sets no next node
/// itself; it has no data beyond the base fields.
/// </summary>
public class DialogNodeGoHome : DialogNodeBase {
	public DialogNodeGoHome()
	{
		Type = NodeType.GoHome;
	}

	public DialogNodeGoHome(DialogNodeBase node) : base(node)
	{
		Type = NodeType.GoHome;
	}

	public DialogNodeGoHome(DialogNodeGoHome node) : base(node)
	{
		Type = NodeType.GoHome;
	}

	public override DialogNodeBase Duplicate()
	{
		return new DialogNodeGoHome(this);
	}

	public override void OnStartNode(Dialog dialog)
	{
		base.OnStartNode(dialog);
		EventMapController.Instance.OnReturnToHouse();
	}
}
