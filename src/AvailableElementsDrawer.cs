/*
 * Maintains a panel of element selection buttons, with one child button per ElementType, each
 * carrying its own available count, and keeps a running total across all of them. AddElement
 * creates or tops up buttons, while RemoveOneElement and AddOneElement adjust counts as elements
 * are used or returned, hiding empty buttons and the container root when supply runs out. Changes
 * to the total raise events, and the game controller's valid/invalid solution events switch the
 * panel's pointer input on and off through its CanvasGroup. Awake subscribes those handlers and
 * OnDestroy unsubscribes them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//adds buttons to select element
public class AvailableElementsDrawer : MonoBehaviour
{
    public Animator animator;
    public GameController gameController;

    public DragNotificationCenter dragNotificationCenter;
    public PrefabManager prefabManager;
    public ElementPlacer elementPlacer;
    public CanvasGroup canvasGroup;
    public CameraZoom cameraZoom;
    public GameObject elementContainerRoot;
    /// <summary>
    /// Mirrors the last solution event: it becomes false on an invalid solution and true on a valid
    /// one, and starts true.
    /// </summary>
    public bool isCurrentSolutionValid = true;
    private int _totalNumAvailableElements;
    /// <summary>
    /// Set by Toggle; Expand only opens the panel when the last Toggle call was a show.
    /// </summary>
    private bool wasActivatedByUser = false;
    /// <summary>
    /// The events default to empty delegates, so Invoke needs no null check even with no listeners.
    /// </summary>
    public UnityAction OnNoElementsAvailable = delegate { };
    public UnityAction OnElementsAvailable = delegate { };
    public UnityAction OnTotalNumAvailableElementsChanged = delegate { };
    /// <summary>
    /// Once any element is added with -1 (unlimited), this stays false and the container root is
    /// then kept visible.
    /// </summary>
    public bool canRunOutOfElements = true;

    public int totalNumAvailableElements
    {
        get { return _totalNumAvailableElements; }
        // Every assignment, including the ++ and -- used below, raises
        // OnTotalNumAvailableElementsChanged.
        private set
        {
            _totalNumAvailableElements = value;
            OnTotalNumAvailableElementsChanged.Invoke();
        }
    }

    void Awake()
    {
        gameController.OnInvalidSolutionReached += OnInvalidSolutionReached;
        gameController.OnValidSolutionReached += OnValidSolutionReached;
    }

    public void Toggle(bool show)
    {
        animator.SetBool("Expanded", show);
        wasActivatedByUser = show;
    }

    /// <summary>
    /// A NumAvailableElements of -1 means unlimited: the button stores -1, but the total counts it
    /// as 1. For example, adding one type with 3 and another with -1 gives a total of 4.
    /// </summary>
    public void AddElement(ElementType type, UnityAction<ElementType> selectionCallback, int NumAvailableElements = 1)
    {
        GameObject sameElementSelectionButtonGameObject = null;
        // Captured before any change so that OnElementsAvailable fires only on the transition from
        // zero.
        bool hadNoElements = totalNumAvailableElements == 0;

        if (NumAvailableElements == -1)
        {
            canRunOutOfElements = false;
        }

        int numberOfChildren = transform.childCount;
        // The loop does not break, so if several children share the type, the last one found is
        // used.
        for (int i = 0; i < numberOfChildren; i++)
        {
            Transform child = transform.GetChild(i);
            ElementSelectionButton elementSelectionButton = child.GetComponent<ElementSelectionButton>();
            if (elementSelectionButton == null)
            {
                continue;
            }

            if (elementSelectionButton.ElementType == type)
            {
                sameElementSelectionButtonGameObject = child.gameObject;
            }
        }

        if (sameElementSelectionButtonGameObject == null)
        {
            // The new button is configured before parenting, and SetParent with false keeps the
            // prefab's local layout values instead of its world position.
            GameObject availableItemInstance = (GameObject)Instantiate(prefabManager.ElementSelectionButton);
            ElementSelectionButton elementSelectionButton = availableItemInstance.GetComponent<ElementSelectionButton>();

            elementSelectionButton.prefabManager = prefabManager;
            elementSelectionButton.ElementType = type;
            elementSelectionButton.NumAvailableElements = NumAvailableElements;

            totalNumAvailableElements += NumAvailableElements == -1 ? 1 : NumAvailableElements;

            availableItemInstance.transform.SetParent(transform, false);

            // After a pick, raycasts are switched off so the panel ignores further pointer input
            // until OnValidSolutionReached turns them back on.
            elementSelectionButton.OnElementChosen += delegate (ElementSelectionButton button, ElementType elementType) {
                blockRaycasts();
                selectionCallback(elementType);
            };
        }
        else
        {
            // An existing button gains exactly one more element.
            totalNumAvailableElements++;
            sameElementSelectionButtonGameObject.GetComponent<ElementSelectionButton>().NumAvailableElements++;
        }

        if (hadNoElements && totalNumAvailableElements > 0)
        {
            OnElementsAvailable.Invoke();
        }
    }

    public void RemoveOneElement(ElementType type)
    {
        ElementSelectionButton elementSelectionButton = FindElementSelectionButtonForType(type);
        if (elementSelectionButton != null)
        {
            // The check ">= 0" includes 0 and excludes the unlimited -1, so unlimited buttons
            // never lower the total and are never hidden. For example, a count of 1 drops the
            // total by one, becomes 0, and its button is hidden.
            if (elementSelectionButton.NumAvailableElements >= 0)
            {
                totalNumAvailableElements--;
            }
            if (elementSelectionButton.NumAvailableElements > 0)
            {
                elementSelectionButton.NumAvailableElements--;
            }

            if (elementSelectionButton.NumAvailableElements == 0)
            {
                elementSelectionButton.gameObject.SetActive(false);
            }
        }


        // This runs even when no button of the type exists.
        if (totalNumAvailableElements == 0)
        {
            OnNoElementsAvailable.Invoke();
        }

        // The container is hidden at a zero total only if no unlimited element was registered.
        if (canRunOutOfElements)
        {
            elementContainerRoot.SetActive(totalNumAvailableElements > 0);
        }
        else
        {
            elementContainerRoot.SetActive(true);
        }
    }

    /// <summary>
    /// Mirrors RemoveOneElement: limited buttons gain one and are reactivated, while unlimited (-1)
    /// buttons are left unchanged.
    /// </summary>
    public void AddOneElement(ElementType type)
    {
        ElementSelectionButton elementSelectionButton = FindElementSelectionButtonForType(type);
        if (elementSelectionButton != null)
        {
            if (elementSelectionButton.NumAvailableElements >= 0)
            {
                totalNumAvailableElements++;
            }
            // For a limited button, a total of 1 means it just went from 0 to 1, for example when
            // the last used element is returned.
            if (totalNumAvailableElements == 1)
            {
                OnElementsAvailable.Invoke();
            }

            if (elementSelectionButton.NumAvailableElements >= 0)
            {
                elementSelectionButton.NumAvailableElements++;
                elementSelectionButton.gameObject.SetActive(true);
            }
        }

        if (canRunOutOfElements)
        {
            elementContainerRoot.SetActive(totalNumAvailableElements > 0);
        }
        else
        {
            elementContainerRoot.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the first child whose button matches the type, or null if none does; callers then
    /// only update container visibility.
    /// </summary>
    private ElementSelectionButton FindElementSelectionButtonForType(ElementType elementType)
    {
        int numberOfChildren = transform.childCount;
        for (int i = 0; i < numberOfChildren; i++)
        {
            Transform child = transform.GetChild(i);
            ElementSelectionButton elementSelectionButton = child.GetComponent<ElementSelectionButton>();
            if (elementSelectionButton != null && elementSelectionButton.ElementType == elementType)
            {
                return elementSelectionButton;
            }
        }

        return null;
    }

    void OnDestroy()
    {
        gameController.OnInvalidSolutionReached -= OnInvalidSolutionReached;
        gameController.OnValidSolutionReached -= OnValidSolutionReached;
    }

    /// <summary>
    /// With raycasts off and interactable false, the buttons cannot be used while the solution is
    /// invalid.
    /// </summary>
    void OnInvalidSolutionReached()
    {
        blockRaycasts();
        isCurrentSolutionValid = false;
        canvasGroup.interactable = false;
    }

    void OnValidSolutionReached()
    {
        enableRaycasts();
        isCurrentSolutionValid = true;
        canvasGroup.interactable = true;
    }

    void blockRaycasts()
    {
        // With blocksRaycasts false, the group's graphics receive no pointer hits.
        canvasGroup.blocksRaycasts = false;
    }

    void enableRaycasts()
    {
        canvasGroup.blocksRaycasts = true;
    }

    void ForceExpand()
    {
        animator.SetBool("Expanded", true);
    }

    /// <summary>
    /// Opens only if the user expanded the panel through Toggle(true); ForceExpand ignores that
    /// flag.
    /// </summary>
    void Expand()
    {
        if (!wasActivatedByUser)
        {
            return;
        }
        animator.SetBool("Expanded", true);
    }

    void Collapse()
    {
        animator.SetBool("Expanded", false);
    }
}
