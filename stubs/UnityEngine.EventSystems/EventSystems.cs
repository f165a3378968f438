// Stand-in for the Unity engine (UnityEngine.EventSystems): the pointer handler interfaces and the
// EventTrigger component (its pointer enter and exit entries). Nothing raises pointer events by
// itself: the host or a test moves the pointer (EngineHost.PointerEnter) or calls the handlers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData { }

	public interface IEventSystemHandler { }

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public class UIBehaviour : MonoBehaviour { }

	public enum EventTriggerType
	{
		PointerEnter = 0,
		PointerExit = 1
	}

	/// <summary>Runs the callbacks of its entries whose event id is the event received.</summary>
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerEnter;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers)
				if (entry.eventID == id && entry.callback != null)
					entry.callback.Invoke(eventData);
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerEnter, eventData);
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerExit, eventData);
		}
	}
}
