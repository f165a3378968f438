/*
 * Describes an event node that opens a dialog. On start it fetches the Dialog with DialogId from
 * DataBaseManager and passes it to DialogController. OnControlEvent does nothing, and completion
 * goes through EventSettings, which notifies EventMapController.
 */
using UnityEngine;

[System.Serializable]
public class DialogEvent : EventSettings
{
    public int DialogId;

    public DialogEvent()
    {
        Type = GameEventType.DialogEvent;
        DialogId = 0;
    }

    /// <summary>
    /// Converting from a plain EventSettings keeps only the base fields, so DialogId restarts at 0.
    /// </summary>
    public DialogEvent(EventSettings settings) : base(settings)
    {
        Type = GameEventType.DialogEvent;
        DialogId = 0;
    }

    /// <summary>
    /// Unlike the constructor above, this one also keeps the source's DialogId.
    /// </summary>
    public DialogEvent(DialogEvent settings) : base(settings)
    {
        Type = GameEventType.DialogEvent;
        DialogId = settings.DialogId;
    }

    public override void OnStartEvent()
    {
        Debug.Log("Starting dialog: " + DialogId);
        Dialog dialog = DataBaseManager.GetElement(DialogId, DataType.Dialog, false) as Dialog;
        DialogController.Instance.SetDialog(dialog);
    }

    /// <summary>
    /// Reads the dialog's isSkipDialog flag, fetching the dialog from the database again on every
    /// call.
    /// </summary>
    public bool IsSkipNode()
    {
        Dialog dialog = DataBaseManager.GetElement(DialogId, DataType.Dialog, false) as Dialog;
        return dialog.isSkipDialog;
    }

    public override void OnControlEvent()
    {
    }

    public override void OnCompleteEvent()
    {
        base.OnCompleteEvent();
    }
}
