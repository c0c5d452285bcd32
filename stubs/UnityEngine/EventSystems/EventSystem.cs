// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem, the event data classes, RaycastResult and
// the pointer/drag handler interfaces. Nothing is drawn, so there is no UI raycasting: whether the pointer is over a
// UI element is what the host says (EventSystem.pointerOverUI, false by default).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static EventSystem currentSystem;

		// Set by the host: true while the pointer is over a UI element.
		public static bool pointerOverUI { get; set; }

		// The EventSystem of the scene; one is made when the scene has none.
		public static EventSystem current
		{
			get
			{
				if (currentSystem == null)
					currentSystem = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
				return currentSystem;
			}
			set { currentSystem = value; }
		}

		public int pixelDragThreshold { get; set; } = 10;

		public bool IsPointerOverGameObject() { return pointerOverUI; }
		public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }

		// Adds one hit when the host says the pointer is over UI, none otherwise.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			if (pointerOverUI) raycastResults.Add(new RaycastResult());
		}
	}

	public abstract class AbstractEventData { }

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
	}

	public struct RaycastResult { }

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
}
