/*
 * Describes an event node that completes itself as soon as it starts. OnStartEvent calls
 * OnCompleteEvent, which notifies EventMapController, and then runs the base start, which does
 * nothing.
 */
using UnityEngine;

[System.Serializable]
public class SaveEvent : EventSettings
{
    public SaveEvent()
    {
        Type = GameEventType.Save;
    }

    public SaveEvent(EventSettings settings) : base(settings)
    {
        Type = GameEventType.Save;
    }

    public SaveEvent(SaveEvent settings) : base(settings)
    {
        Type = GameEventType.Save;
    }

    public override void OnStartEvent()
    {
        OnCompleteEvent();
        base.OnStartEvent();
    }
}
