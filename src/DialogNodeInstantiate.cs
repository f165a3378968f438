/*
 * A dialog node that spawns a prefab through EventMapController.InstantiatePrefab, using
 * prefabPath and the playerParent flag, and then completes at once by moving the dialog to
 * Targets[0].
 */
using UnityEngine;

public class DialogNodeInstantiate : DialogNodeBase
{
    public string prefabPath;
    public bool playerParent;

    public DialogNodeInstantiate()
    {
        Type = NodeType.Instantiate;
        prefabPath = string.Empty;
        playerParent = false;
    }

    public DialogNodeInstantiate(DialogNodeBase node) : base(node)
    {
        Type = NodeType.Instantiate;
        prefabPath = string.Empty;
        playerParent = false;
    }

    public DialogNodeInstantiate(DialogNodeInstantiate node) : base(node)
    {
        // Type is not set here because the base constructor already copies it from the source.
        prefabPath = node.prefabPath;
        playerParent = node.playerParent;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeInstantiate(this);
    }

    public override void OnStartNode(Dialog dialog)
    {
        base.OnStartNode(dialog);
        EventMapController.Instance.InstantiatePrefab(prefabPath, playerParent);
        // Called directly, so the dialog moves on within the same call.
        OnCompleteNode();
    }

    public override void OnCompleteNode() {
        base.OnCompleteNode();
        DialogController.Instance.CurrentDialog.SetNextNode(Targets[0]);
    }
}
