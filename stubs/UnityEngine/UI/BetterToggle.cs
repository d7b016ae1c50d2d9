// Stand-in for the BetterToggle UI add-on (BetterToggle and BetterToggleGroup, declared in UnityEngine.UI): a group that tells which of its toggles is selected.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	// A Toggle; setting its group to a BetterToggleGroup makes it one of that group's members.
	public class BetterToggle : Toggle { }

	public class BetterToggleGroup : ToggleGroup
	{
		public UnityEvent onSelectedToggleChanged = new UnityEvent();

		[System.NonSerialized]
		private Toggle m_LastSelectedToggle;

		// The member toggle that is on, or null.
		public Toggle SelectedToggle
		{
			get { return m_Toggles.Find(toggle => toggle != null && toggle.isOn); }
		}

		internal override void ToggleValueChanged(Toggle toggle)
		{
			var selected = SelectedToggle;
			if (selected == m_LastSelectedToggle) return;
			m_LastSelectedToggle = selected;
			onSelectedToggleChanged.Invoke();
		}
	}
}
