/*
 * Forwards clicks from one button to another by sending a submit event to the destination object,
 * so the destination's submit handling runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ButtonRedirectClick : MonoBehaviour
{
	public Button sourceButton;
	public Button destinationButton;

	// Use this for initialization
	void Start ()
	{
	}

	void OnEnable ()
	{
		// The listener is added in OnEnable and removed in OnDisable, so disabling stops
		// forwarding and re-enabling adds no duplicate.
		sourceButton.onClick.AddListener (HandleOnSourceButtonClick);
	}

	void OnDisable ()
	{
		sourceButton.onClick.RemoveListener (HandleOnSourceButtonClick);
	}

	void HandleOnSourceButtonClick ()
	{
		PointerEventData pointerEvent = new PointerEventData (EventSystem.current);
		ExecuteEvents.Execute (destinationButton.gameObject, pointerEvent, ExecuteEvents.submitHandler);
	}
}
