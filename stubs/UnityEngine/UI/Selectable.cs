// Stand-in for Unity's UnityEngine.UI controls (Selectable, Button, Toggle, ToggleGroup, Slider, InputField) (the engine is not here; a test taps a control through the event system's handlers, ExecuteEvents).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField]
		private bool m_Interactable = true;
		[SerializeField]
		private Graphic m_TargetGraphic;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		/// <summary>
		/// Only the control's own flag counts, while Unity's version also returns false under a
		/// CanvasGroup whose interactable is off.
		/// </summary>
		public virtual bool IsInteractable() { return m_Interactable; }
	}

	/// <summary>
	/// No IPointerClickHandler here, so a tap through ExecuteEvents does nothing and only submit
	/// invokes onClick; Unity's Button handles both.
	/// </summary>
	public class Button : Selectable, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition { None, Fade }

		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField]
		private ToggleGroup m_Group;
		[SerializeField]
		private bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set {
				if (m_Group != null) m_Group.UnregisterToggle(this);
				m_Group = value;
				if (m_Group != null) {
					m_Group.RegisterToggle(this);
					if (m_IsOn) m_Group.NotifyToggleOn(this);
				}
			}
		}

		// Setting a new value turns the group's other toggles off and raises onValueChanged.
		public bool isOn
		{
			get { return m_IsOn; }
			set {
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (m_IsOn && m_Group != null) m_Group.NotifyToggleOn(this);
				onValueChanged.Invoke(m_IsOn);
				if (m_Group != null) m_Group.ToggleValueChanged(this);
			}
		}

		// A tap (or submit) flips it
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Any pointer button flips it, while Unity's ignores all but the left button.
			OnSubmit(eventData);
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			// There is no allowSwitchOff, so a tap turns off the last toggle that is on in its
			// group, which Unity keeps on unless allowSwitchOff is set.
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}

		protected virtual void OnEnable()
		{
			if (m_Group != null) group = m_Group;
		}

		protected virtual void OnDisable()
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[NonSerialized]
		internal readonly List<Toggle> m_Toggles = new List<Toggle>();

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (var other in m_Toggles.ToArray())
				if (other != toggle) other.isOn = false;
		}

		// Called by a member toggle after its value changed (BetterToggleGroup follows the selection here).
		internal virtual void ToggleValueChanged(Toggle toggle) { }
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		public float minValue = 0f;
		public float maxValue = 1f;
		public SliderEvent onValueChanged = new SliderEvent();

		[SerializeField]
		private float m_Value;

		// Clamped to [minValue, maxValue]; a change raises onValueChanged.
		public float value
		{
			get { return m_Value; }
			set {
				float clamped = Mathf.Clamp(value, minValue, maxValue);
				if (m_Value == clamped) return;
				m_Value = clamped;
				onValueChanged.Invoke(m_Value);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField]
		private string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public SubmitEvent onEndEdit = new SubmitEvent();
	}
}
