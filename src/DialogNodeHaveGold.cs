/// <summary>
/// A dialog branch on gold: on start it reads the player's ScramCurrent parameter and goes to
/// Targets[0] when the value is at least Gold, otherwise to Targets[1], so it needs two exits. With
/// Gold 50, a value of 50 takes the first exit and 49.5 takes the second.
/// </summary>
public class DialogNodeHaveGold : DialogNodeBase
{
    public int Gold;

    public DialogNodeHaveGold()
    {
        Type = NodeType.HaveGold;
        Gold = 0;
    }

    public DialogNodeHaveGold(DialogNodeBase node) : base(node)
    {
        Type = NodeType.HaveGold;
        Gold = 0;
    }

    public DialogNodeHaveGold(DialogNodeHaveGold node) : base(node)
    {
        Type = NodeType.HaveGold;
        Gold = node.Gold;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeHaveGold(this);
    }

    public override void OnStartNode(Dialog dialog)
    {
        base.OnStartNode(dialog);
        float gold = EventMapController.Instance.Player.Parametrs.GetParametr(UnitParametrs.ScramCurrent);
        if (gold >= Gold)
        {
            DialogController.Instance.CurrentDialog.SetNextNode(Targets[0]);
        }
        else
        {
            DialogController.Instance.CurrentDialog.SetNextNode(Targets[1]);
        }
    }
}
