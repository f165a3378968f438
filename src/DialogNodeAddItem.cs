/// <summary>
/// Gives or takes an item when the node starts, according to the sign of Item.Count, then moves to
/// the first target.
/// </summary>
public class DialogNodeAddItem : DialogNodeBase
{
	public ItemData Item;

	public DialogNodeAddItem() : base()
	{
		Type = NodeType.AddItem;
		Item = new ItemData();
	}

	public DialogNodeAddItem(DialogNodeBase node): base(node)
	{
        Type = NodeType.AddItem;
        Item = new ItemData();
	}

    public DialogNodeAddItem(DialogNodeAddItem node) : base(node)
    {
        Type = NodeType.AddItem;
        Item = new ItemData(node.Item);
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeAddItem(this);
    }

	public override void OnStartNode(Dialog dialog)
	{
		base.OnStartNode (dialog);

		// For equipment id 142 the fist image is switched, passing true when the item is being
		// taken away.
		if (Item.ItemId == 142 && Item.Type == global::Item.ItemType.Equipment)
		{
			EventMapController.Instance.fistScript.SwitchFistImage(Item.Count < 0);
		}
		// Removal uses the absolute amount, so Count -3 removes 3; a Count of 0 changes nothing.
		if (Item.Count > 0)
		{
			EventMapController.Instance.Player.Items.AddEquipment (Item);
		}
		else if (Item.Count < 0)
		{
			ItemData invItem = new ItemData (Item.ItemId, Item.Type, -Item.Count);
			EventMapController.Instance.Player.Items.RemoveEquipment (invItem);
		}
        DialogController.Instance.CurrentDialog.SetNextNode(Targets[0]);
	}
}
