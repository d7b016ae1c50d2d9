// Stand-in for Unity's UnityEngine.Camera (the engine is not here): an orthographic camera centred on its position; Render draws nothing.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] private float m_OrthographicSize = 5f;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main {
			get {
				foreach (Camera camera in Engine.Components<Camera>())
					if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera")) return camera;
				return null;
			}
		}

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public RenderTexture targetTexture { get; set; }

		// Leaves the target texture blank.
		public void Render() { }

		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }

		// Screen z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 viewport = ScreenToViewportPoint(position), center = transform.position;
			return new Vector3(center.x + (viewport.x - 0.5f) * 2f * orthographicSize * aspect, center.y + (viewport.y - 0.5f) * 2f * orthographicSize, center.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 center = transform.position;
			return new Vector3(((position.x - center.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				((position.y - center.y) / (2f * orthographicSize) + 0.5f) * Screen.height, position.z - center.z);
		}
	}
}
