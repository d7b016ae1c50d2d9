// Stand-in for Unity's Renderer, SpriteRenderer, Sprite, Material and Shader (the engine is not here): they hold values, nothing is drawn.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
		}

		public Shader shader { get; set; }

		// Nothing is rendered, so the shader properties are not stored.
		public void SetColor(string propertyName, Color color) { }
		public void SetFloat(string propertyName, float value) { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }
		private Vector2 normalizedPivot;

		// The pivot is given from 0 to 1 over the rect.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, normalizedPivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}

		// In the sprite's own units, around its pivot.
		public Bounds bounds {
			get {
				var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				return new Bounds(new Vector3((0.5f - normalizedPivot.x) * size.x, (0.5f - normalizedPivot.y) * size.y, 0f), size);
			}
		}
	}

	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material m_Material;
		private bool ownsMaterial;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// As in Unity, the first read gives this renderer its own copy of the shared material.
		public Material material {
			get {
				if (!ownsMaterial) {
					m_Material = m_Material != null ? new Material(m_Material) : new Material((Shader)null);
					ownsMaterial = true;
				}
				return m_Material;
			}
			set { m_Material = value; ownsMaterial = true; }
		}

		// The world-space box around what is drawn; an empty box at the position here.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Color m_Color = Color.white;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }

		public override Bounds bounds {
			get {
				if (sprite == null) return base.bounds;
				Bounds local = sprite.bounds;
				var world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
				world.Encapsulate(transform.TransformPoint(new Vector3(local.max.x, local.min.y, 0f)));
				world.Encapsulate(transform.TransformPoint(new Vector3(local.min.x, local.max.y, 0f)));
				world.Encapsulate(transform.TransformPoint(local.max));
				return world;
			}
		}
	}
}
