/// <summary>
/// A dialog branch on an item: on start it looks up the player's equipment by Item.ItemId and
/// Item.Type. It goes to Targets[0] only if the item is found and its GetCount() is at least
/// Item.Count; a missing item or a smaller count goes to Targets[1]. For example, needing 3 and
/// holding 2 takes the second exit.
/// </summary>
public class DialogNodeHaveItem : DialogNodeBase
{
    public ItemData Item;

    public DialogNodeHaveItem()
    {
        Type = NodeType.HaveItem;
        Item = new ItemData();
    }

    public DialogNodeHaveItem(DialogNodeBase node) : base(node)
    {
        Type = NodeType.HaveItem;
        Item = new ItemData();
    }

    public DialogNodeHaveItem(DialogNodeHaveItem node) : base(node)
    {
        Type = NodeType.HaveItem;
        Item = node.Item;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeHaveItem(this);
    }

    public override void OnStartNode(Dialog dialog)
    {
        base.OnStartNode(dialog);
        Item findItem = EventMapController.Instance.Player.Items.GetEquipment(Item.ItemId, Item.Type);
        if (findItem != null)
        {
            if (findItem.GetCount() >= Item.Count)
            {
                DialogController.Instance.CurrentDialog.SetNextNode(Targets[0]);
            } else
            {
                DialogController.Instance.CurrentDialog.SetNextNode(Targets[1]);
            }
        }
        else
        {
            DialogController.Instance.CurrentDialog.SetNextNode(Targets[1]);
        }
    }
}
