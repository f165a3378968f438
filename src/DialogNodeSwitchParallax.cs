/// <summary>
/// Fades the event map to another parallax background, named by parallaxPrefab, and moves straight
/// on to Targets[0].
/// </summary>
public class DialogNodeSwitchParallax : DialogNodeBase
{
    public string parallaxPrefab;
    public DialogNodeSwitchParallax()
    {
        Type = NodeType.SwitchParallax;
    }

    public DialogNodeSwitchParallax( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.SwitchParallax;
        parallaxPrefab = string.Empty;
    }

    public DialogNodeSwitchParallax( DialogNodeSwitchParallax node )
        : base( node )
    {
        parallaxPrefab = node.parallaxPrefab;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeSwitchParallax( this );
    }

    /// <summary>
    /// Completion follows directly after FadeToNewParallax returns, and it needs at least one
    /// target.
    /// </summary>
    public override void OnStartNode( Dialog dialog )
    {
        base.OnStartNode( dialog );
        EventMapController.Instance.FadeToNewParallax( parallaxPrefab );
        OnCompleteNode();
    }

    public override void OnCompleteNode()
    {
        base.OnCompleteNode();
        DialogController.Instance.CurrentDialog.SetNextNode( Targets[0] );
    }
}
