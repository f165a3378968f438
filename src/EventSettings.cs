/*
 * Base type for event nodes on the map. Type marks which subclass an object should be. The
 * XmlInclude attributes let XmlSerializer write and read SaveEvent and DialogEvent objects through
 * EventSettings references. ChangeType converts an object to the subclass named by this instance's
 * Type.
 */
using UnityEngine;

using System.Xml.Serialization;

[System.Serializable]
[XmlInclude(typeof(SaveEvent))]
[XmlInclude(typeof(DialogEvent))]
public class EventSettings
{
    public GameEventType Type;

    public EventSettings()
    {
        Type = GameEventType.Base;
    }

    public EventSettings(EventSettings settings)
    {
        Type = settings.Type;
    }

    /// <summary>
    /// The target class comes from this object's Type, not the argument's. An argument that already
    /// is that class is returned unchanged; otherwise a new subclass instance is built from it.
    /// Base and unlisted types return the argument as it is.
    /// </summary>
    public EventSettings ChangeType(EventSettings settings)
    {
        switch (Type)
        {
            case GameEventType.Base:
                return settings;

            case GameEventType.Save:
                SaveEvent saveEvent = settings as SaveEvent;
                if (saveEvent == null)
                {
                    settings = new SaveEvent(settings);
                }
                return settings;

            case GameEventType.DialogEvent:
                DialogEvent dialogEvent = settings as DialogEvent;
                if (dialogEvent == null)
                {
                    settings = new DialogEvent(settings);
                }
                return settings;

            default:
                return settings;
        }
    }

    public virtual void OnStartEvent()
    {
    }

    public virtual void OnControlEvent()
    {
    }

    /// <summary>
    /// Default completion tells EventMapController that the current node is finished. An override
    /// that does not call base skips that notice.
    /// </summary>
    public virtual void OnCompleteEvent()
    {
        EventMapController.Instance.OnNodeComplete();
    }
}
