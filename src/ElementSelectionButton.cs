/*
 * Picker button for one ElementType. Setting the type loads its icon from the prefab's
 * ElementConfiguration, and setting the count shows or hides a number badge. Pressing down raises
 * OnElementChosen with this button and its type when the count allows it. OnElementChosen is
 * invoked without a null check, so a listener must be assigned before the first press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ElementSelectionButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public UnityAction<ElementSelectionButton, ElementType> OnElementChosen;

	public PrefabManager prefabManager;

	public Image iconImage;

	public Text numAvailableElementsTextElement;
	public Image numAvailableElementsBackground;

	private ElementType _elementType;
	public ElementType ElementType {
		get {
			return _elementType;
		}
		set {
			_elementType = value;
			// Requires prefabManager to be assigned and the prefab to carry an
			// ElementConfiguration, since both are dereferenced directly.
			var elementPrefab = prefabManager.GetElementPrefab(_elementType);
			var configuration = elementPrefab.GetComponent<ElementConfiguration>();
			iconImage.sprite = configuration.icon;
		}
	}

	/// <summary>
	/// -1 is the initial value, and OnPointerDown treats it the same as a positive count.
	/// </summary>
	private int _numAvailableElements = -1;
	public int NumAvailableElements {
		get {
			return _numAvailableElements;
		}
		set {
			_numAvailableElements = value;
			// The badge appears only for two or more. A count of 1 hides the badge but the button
			// stays choosable, while 0 hides it and blocks selection.
			if (_numAvailableElements >= 2) {
				numAvailableElementsBackground.enabled = true;
				numAvailableElementsTextElement.enabled = true;
				numAvailableElementsTextElement.text = _numAvailableElements.ToString();
			} else {
				numAvailableElementsTextElement.enabled = false;
				numAvailableElementsBackground.enabled = false;
			}
		}
	}


	public void Hide() {

	}

	void Awake() {
	}

	#region IPointerDownHandler implementation
	public void OnPointerDown(PointerEventData eventData) {
		if (_numAvailableElements == -1 || _numAvailableElements > 0) {
			OnElementChosen(this, _elementType);
		}
	}
	#endregion

	#region IPointerUpHandler implementation
	public void OnPointerUp (PointerEventData eventData) {
	}
	#endregion
}
