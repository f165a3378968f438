/// <summary>
/// Changes how the journey character travels by passing mode, the weather flag and walkerScale to
/// the map's animator, then continues at once to Targets[0] without waiting on any UI. New nodes
/// start as a walker with scale 45.
/// </summary>
public class DialogNodeSwitchJourneyMode : DialogNodeBase
{
    public JourneyCharacter mode;
    public bool weatherAffect;
    public float walkerScale = 45;

    public DialogNodeSwitchJourneyMode()
    {
        Type = NodeType.SwitchJourneyMode;
        mode = JourneyCharacter.walker;
        walkerScale = 45f;
    }

    public DialogNodeSwitchJourneyMode( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.SwitchJourneyMode;
        mode = JourneyCharacter.walker;
        walkerScale = 45f;
    }

    public DialogNodeSwitchJourneyMode( DialogNodeSwitchJourneyMode node )
        : base( node )
    {
        mode = node.mode;
        walkerScale = node.walkerScale;
        weatherAffect = node.weatherAffect;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeSwitchJourneyMode( this );
    }

    /// <summary>
    /// OnCompleteNode is called directly, so the node finishes in the same call it started in.
    /// journeyCharAnimator must be set, because it is used without a null check.
    /// </summary>
    public override void OnStartNode( Dialog dialog )
    {
        base.OnStartNode( dialog );
        EventMapController.Instance.journeyCharAnimator.SwitchJourneyMode( mode, weatherAffect, walkerScale );
        OnCompleteNode();
    }

    public override void OnCompleteNode()
    {
        base.OnCompleteNode();
        DialogController.Instance.CurrentDialog.SetNextNode( Targets[0] );
    }
}
