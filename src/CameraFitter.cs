/*
 * Keeps the main camera framed inside a fixed area taken from a 2D box collider's size and centred
 * on the origin. Awake derives the playable rectangle and the largest orthographic size that still
 * fits the box's width on screen. It then subscribes so that each newly instantiated level
 * triggers a fit. A fit uses the level's stored bounds, or the enabled sprite bounds of placed
 * elements when those are empty, pads them and picks a size between the zoom component's minimum
 * and that maximum. Each LateUpdate clamps the camera position so its view stays within the box.
 */
using UnityEngine;

public class CameraFitter : MonoBehaviour {
	public BoxCollider2D boundingBox;

	public float verticalExpansionOnZoomToFit = 4;
	public float horizontalExpansionOnZoomToFit = 3;
	Camera mainCamera;
	float boundingBoxHalfWidth;
	float boundingBoxHalfHeight;

	float panMinX;
	float panMaxX;
	float panMinY;
	float panMaxY;

	public float MaximumOrtographicSize { get; private set; }
	public Rect PlayableArea { get; private set; }

	public float XProgress { get; private set; }

	ElementPlacer elementPlacer;
	CameraZoom cameraZoom;
	LevelManager levelManager;

	void Awake() {
		mainCamera = Camera.main;

		// Only the collider's size is used, not its offset or position, so the area is centred on
		// world origin.
		boundingBoxHalfWidth = boundingBox.size.x/2f;
		boundingBoxHalfHeight = boundingBox.size.y/2f;

		PlayableArea = new Rect(-boundingBoxHalfWidth, -boundingBoxHalfHeight, boundingBox.size.x, boundingBox.size.y);
			
		float mainCameraAspect = (float)Screen.width / (float)Screen.height;
		// The size is limited by width: a 20-wide box on a 16:9 screen gives 10/1.778 ≈ 5.63, so
		// the fully zoomed-out view spans exactly the box width.
		MaximumOrtographicSize = boundingBoxHalfWidth/mainCameraAspect;

		cameraZoom = FindObjectOfType<CameraZoom>();

		levelManager = FindObjectOfType<LevelManager>();
		// Removed again in OnDestroy so a destroyed fitter receives no more level events.
		levelManager.DidInstantiateLevel += HandleDidInstantiateLevel;
	}

	void OnDestroy() {
		levelManager.DidInstantiateLevel -= HandleDidInstantiateLevel;
	}

	public Bounds CalculateLevelBounds() {
		elementPlacer = GetComponentInParent<ElementPlacer>();

		Bounds levelBounds = new Bounds();

		GameObject[] layoutElements = elementPlacer.GetAllLayoutElements();
		// Seeding the centre with the first element stops Encapsulate from also stretching the box
		// out to the origin, where a default Bounds sits.
		if (layoutElements.Length > 0) {
			levelBounds.center = layoutElements[0].transform.position;
		}
		ExtendBounds(ref levelBounds, elementPlacer.GetAllLayoutElements());
		ExtendBounds(ref levelBounds, elementPlacer.GetAllSolutionElements());

		return levelBounds;
	}

	public void ShowObjectsBounds(GameObject[] gameObjects) {
		Bounds levelBounds = new Bounds();

		if (gameObjects.Length > 0) {
			levelBounds.center = gameObjects[0].transform.position;
		}

		ExtendBounds(ref levelBounds, gameObjects);

		levelBounds.DebugDraw(Color.blue, 5);
	}

    /// <summary>
    /// When not forced, will fit the camera only if the current orthographicSize is smaller (i.e. the algorithm will not get closer)
    /// </summary>
    /// <param name="animated"></param>
    /// <param name="forced">If true, will always fit the camera.</param>
	public void FitCameraToLevelBounds(bool animated = false, bool forced = true) {
		Level currentLevel = FindObjectOfType<LevelManager>().CurrentLevel;
		if (currentLevel == null) {
			return;
		}
		Bounds levelBounds = currentLevel.bounds;
		if (levelBounds.size.sqrMagnitude == 0) {
			levelBounds = CalculateLevelBounds();
		}

		// Expand adds the full amount to the size, so half of each value is added on each side.
		levelBounds.Expand(new Vector3(horizontalExpansionOnZoomToFit, verticalExpansionOnZoomToFit));

		float cameraAspect = (float)Screen.width / (float)Screen.height;
		float levelAspect = levelBounds.size.x / levelBounds.size.y;

		float levelOrtographicSize = 0;
		
		// When the level is wider than the screen, width decides: padded bounds of 30x10 on 16:9
		// give 30/2/1.778 ≈ 8.44. Otherwise half the height is the size.
		if (levelAspect > cameraAspect) {
			levelOrtographicSize = levelBounds.size.x / 2 / cameraAspect;
		}
		else {				
			levelOrtographicSize = levelBounds.size.y / 2;
		}

		//fit the level inside the play area if it is too big
		if(levelOrtographicSize > MaximumOrtographicSize) {
			levelOrtographicSize = MaximumOrtographicSize;
		}
		//fit the level inside the minimum zoom level if the level is too small
		else if(levelOrtographicSize < cameraZoom.minimumOrtographicSize) {
			levelOrtographicSize = cameraZoom.minimumOrtographicSize;
		}

		//We will not fit the camera zoom if the existing zoom already shows at least
		//the area that the camera would be within
		if (!forced) {
			float mainCameraOrthographicSize = Camera.main.orthographicSize;

			if (mainCameraOrthographicSize >= levelOrtographicSize) {
				return;	
			}
		}

		// Animated fits go through CameraZoom, which eases both size and position; otherwise the
		// camera jumps at once.
		if (animated) {
			cameraZoom.ZoomTo(levelOrtographicSize, levelBounds.center);
		}
		else {
			Camera.main.transform.Set2DPosition(levelBounds.center);
			Camera.main.orthographicSize = levelOrtographicSize;
		}
	}
		
	void ExtendBounds(ref Bounds bounds, GameObject[] gameObjects) {
		foreach (GameObject gameObject in gameObjects) {
			ExtendBounds(ref bounds, gameObject);
		}
	}

	void ExtendBounds(ref Bounds bounds, GameObject gameObject) {
		// Sprites on children count too, and disabled renderers are skipped so hidden parts don't
		// widen the bounds.
		SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();

		foreach (SpriteRenderer spriteRenderer in spriteRenderers) {
			if (spriteRenderer.enabled) {
				bounds.Encapsulate(spriteRenderer.bounds);
			}
		}
	}

	void HandleDidInstantiateLevel () {
		FitCameraToLevelBounds();
	}

	void Update() {
		// The value is 0 at the left pan limit and 1 at the right, using the limits computed in
		// the previous LateUpdate.
		XProgress = (mainCamera.transform.position.x - panMinX) / (panMaxX - panMinX);
	}

	void LateUpdate () {
		EnsureCameraPositionIsWithinBounds();
	}
	
	public void EnsureCameraPositionIsWithinBounds() {
		float mainCameraOrtographicSize = mainCamera.orthographicSize;
		float mainCameraXOrtographicSize = mainCameraOrtographicSize * Screen.width / Screen.height;

		Vector3 position = mainCamera.transform.position;

		// The limits shrink the box by half the view on each axis, so the camera centre can only
		// move where the whole view stays inside.
		panMinY = -boundingBoxHalfHeight + mainCameraOrtographicSize;
		panMaxX =  boundingBoxHalfWidth  - mainCameraXOrtographicSize;
		panMinX = -boundingBoxHalfWidth  + mainCameraXOrtographicSize;
		panMaxY =  boundingBoxHalfHeight - mainCameraOrtographicSize;

		// When the view is taller than the box, min exceeds max. Collapsing max onto min pins the
		// view's bottom edge to the box's bottom edge.
		if (mainCameraOrtographicSize > boundingBoxHalfHeight) {
			panMaxY = panMinY;
		}

		position.y = Mathf.Clamp(position.y, panMinY, panMaxY);
		position.x = Mathf.Clamp(position.x, panMinX, panMaxX);

		mainCamera.transform.position = position;
	}
}
