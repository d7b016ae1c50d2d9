// Stand-in for Unity's Canvas, CanvasGroup and the UI layout pieces (ScrollRect, LayoutElement, VerticalLayoutGroup, GraphicRaycaster) (the engine is not here; nothing is laid out or drawn, the values are kept).
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public sealed class Canvas : Behaviour { }

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField]
		private float m_Alpha = 1f;
		[SerializeField]
		private bool m_Interactable = true;
		[SerializeField]
		private bool m_BlocksRaycasts = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
	}
}

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour { }

	public class LayoutElement : UIBehaviour
	{
		[SerializeField]
		private bool m_IgnoreLayout;
		public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
	}

	public class VerticalLayoutGroup : UIBehaviour { }

	public class ScrollRect : UIBehaviour
	{
		[SerializeField]
		private RectTransform m_Content;
		[SerializeField]
		private Vector2 m_NormalizedPosition;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		/// <summary>
		/// The value is only stored and content is not moved, whereas Unity's setter scrolls
		/// content to match and its getter reads back from content's place.
		/// </summary>
		public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { m_NormalizedPosition = value; } }
		public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { m_NormalizedPosition.y = value; } }
	}
}
