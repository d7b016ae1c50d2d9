/*
 * A palette handle for one element type. When enabled, it uses a parent PrefabManager to find the
 * prefab for its elementType and shows that prefab's ElementConfiguration icon. A press asks a
 * parent ElementPlacer to place a new element of that type at the pointer's world position, but
 * only while the parent GameController reports the current solution as valid. OnEnable reads
 * elementType, so a type set through Init after the object is already enabled leaves the previous
 * icon showing until the next enable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ElementHandle : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public ElementType elementType;
    private Image iconImage;
    private GameController gameController;
    private PrefabManager prefabManager;
    private ElementPlacer elementPlacer;

    void Awake()
    {
        // The first Image found on this object or its children is the one whose sprite is replaced
        // with the element's icon.
        iconImage = GetComponentInChildren<Image>();
    }

    public void Init(ElementType elementType)
    {
        this.elementType = elementType;
    }

    void OnEnable()
    {
        // PrefabManager, ElementPlacer and GameController are looked up on ancestors, so the
        // handle must sit under objects that carry them.
        prefabManager = GetComponentInParent<PrefabManager>();
        elementPlacer = GetComponentInParent<ElementPlacer>();
        GameObject elementPrefab = prefabManager.GetElementPrefab(elementType);

        gameController = GetComponentInParent<GameController>();

        if (elementPrefab == null)
        {
            Singleton<AGLog>.Instance.LogError("Element handle requires a reference to an element");
        }

        ElementConfiguration elementConfiguration = elementPrefab.GetComponent<ElementConfiguration>();

        if (elementConfiguration == null)
        {
            Singleton<AGLog>.Instance.LogError("Referenced element requires a ElementConfiguration Component");
        }

        if (elementConfiguration.icon == null)
        {
            Singleton<AGLog>.Instance.LogError("Referenced element's ElementConfiguration requires a valid icon sprite");
        }


        iconImage.sprite = elementConfiguration.icon;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
		// While the solution is invalid, presses are ignored and nothing is placed.
		if (!gameController.IsCurrentSolutionValid)
		{
			return;
		}
		// The pointer's screen position is converted through the main camera, so the element
		// appears under the finger or cursor in world space.
		Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		elementPlacer.PlaceSolutionElement(elementType, worldPosition, false);
    }

	/// <summary>
	/// Hides the handle by taking it out of its layout group and making it fully transparent. The
	/// GameObject stays active.
	/// </summary>
	void HideSelf()
	{
		GetComponent<LayoutElement>().ignoreLayout = true;
		GetComponent<CanvasGroup>().alpha = 0;
	}

	void ShowSelf()
	{
		GetComponent<LayoutElement>().ignoreLayout = false;
		GetComponent<CanvasGroup>().alpha = 1;
	}

    public void OnPointerUp(PointerEventData eventData)
    {
    }
}
