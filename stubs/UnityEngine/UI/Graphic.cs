// Stand-in for Unity's UnityEngine.UI graphics (Graphic, Image, RawImage, Text) (the engine is not here; nothing is drawn, the values are kept).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		private Color m_Color = Color.white;
		/// <summary>
		/// The setter only stores the colour here; Unity also marks the graphic's vertices dirty so
		/// it is redrawn.
		/// </summary>
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[SerializeField]
		private Sprite m_Sprite;
		[System.NonSerialized]
		private Sprite m_OverrideSprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField]
		private Texture m_Texture;
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField]
		private string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value; } }
	}
}
