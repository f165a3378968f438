// Stand-in for the Unity engine (UnityEngine.EventSystems): the pointer handler interfaces. Nothing
// raises pointer events by itself: the host or a test calls the handlers.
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
}
