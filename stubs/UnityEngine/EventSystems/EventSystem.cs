// Stand-in for Unity's UnityEngine.EventSystems (event system, pointer data, handler interfaces, ExecuteEvents) (the engine is not here; no UI is drawn, so nothing is hit by a raycast).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		protected virtual void OnEnable()
		{
			// Each enable makes this the current system, and disabling it leaves null; in Unity
			// the first enabled system stays current, and another enabled one takes over when it
			// is disabled.
			current = this;
		}

		protected virtual void OnDisable()
		{
			if (current == this) current = null;
		}

		// No UI is drawn: a raycast finds nothing.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
		public virtual void Reset() { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public bool isValid { get { return gameObject != null; } }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (handler, eventData) => handler.OnPointerDown((PointerEventData)eventData);
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (handler, eventData) => handler.OnPointerUp((PointerEventData)eventData);
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (handler, eventData) => handler.OnPointerClick((PointerEventData)eventData);
		public static EventFunction<ISubmitHandler> submitHandler { get; } = (handler, eventData) => handler.OnSubmit(eventData);

		// Runs the function on each active and enabled component of the target that handles the event.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			bool handled = false;
			foreach (var handler in target.GetComponents<T>()) {
				var behaviour = handler as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
				// Here a handler's exception escapes and stops the loop; Unity logs it and goes on
				// to the next handler.
				functor(handler, eventData);
				handled = true;
			}
			return handled;
		}
	}
}
