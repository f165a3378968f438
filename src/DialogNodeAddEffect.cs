/// <summary>
/// Applies a stored active effect to the player once when the node starts, reports it in the
/// journey popup and moves to the node's first target. If health reaches zero or below, it also
/// shows the death screen. A negative health effect is counted as non-battle damage using the
/// positive amount, so Delta -5 adds 5.
/// </summary>
public class DialogNodeAddEffect : DialogNodeBase
{
	public int EffectId;

	public DialogNodeAddEffect() : base()
	{
		Type = NodeType.AddEffect;
		EffectId = 0;
	}

	/// <summary>
	/// Converting from a plain base node resets EffectId to 0, unlike the typed copy constructor.
	/// </summary>
	public DialogNodeAddEffect(DialogNodeBase node): base(node)
	{
        Type = NodeType.AddEffect;
        EffectId = 0;
	}

    public DialogNodeAddEffect(DialogNodeAddEffect node) : base(node)
    {
        Type = NodeType.AddEffect;
        EffectId = node.EffectId;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeAddEffect(this);
    }

	public override void OnStartNode(Dialog dialog)
	{
		base.OnStartNode (dialog);
		ActiveEffect eff = DataBaseManager.GetElement(EffectId, DataType.ActiveEffect, false) as ActiveEffect;
	    if (eff.StatID == UnitParametrs.HpCurrent && eff.Delta < 0)
	    {
            SaveController.Instance.CurrentInfo.achievementStats.AddNonBattleDamage(-eff.Delta);
	    }
		ActiveEffectsProcessor.ProcessEffect (eff, EventMapController.Instance.Player.Parametrs, 1, null, null, false);
		EventMapController.Instance.journeyPopup.PushMessage(eff.StatID, eff.Delta);
		EventMapController.Instance.journeyPopup.ShowMessages();

		if (EventMapController.Instance.Player.Parametrs.GetParametr(UnitParametrs.HpCurrent) <= 0)
		{
			EventMapController.Instance.journeyDeath.ShowYouDied();
		}
	    DialogController.Instance.CurrentDialog.SetNextNode(Targets[0]);
	}
}
