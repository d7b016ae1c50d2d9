/*
 * Shows a grid of element-selection buttons, one per element type of the requested selection type,
 * and hides it again. Show records the type, makes the canvas group interactive, triggers the
 * animator and builds the buttons. Hide disables input, triggers the hide animation and destroys
 * every child button. Show has to run before Hide, because the animator is only fetched in Show.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//adds buttons to select element
public class ElementGridScript : MonoBehaviour
{
    public PrefabManager prefabManager;
    public ElementPlacer elementPlacer;

    private Animator animator;
    private bool isBeingShown = false;
    private CanvasGroup canvasGroup;

    /// <summary>
    /// Holds the last type passed to Show; it is Layout, the enum's first value, until Show is
    /// called.
    /// </summary>
    private SelectionType currentSelectionType;

    public enum SelectionType
    {
        Layout,
        Landscape
    }

    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public bool IsBeingShown()
    {
        return isBeingShown;
    }

    public SelectionType CurrentSelectionType()
    {
        return currentSelectionType;
    }

    public void Hide()
    {
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;

        isBeingShown = false;
        animator.SetTrigger("Hide");

        RemoveAllElements();
    }

    public void Show(SelectionType selectionType, UnityAction<ElementType> selectionCallback)
    {
        currentSelectionType = selectionType;
        isBeingShown = true;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.interactable = true;

        animator = GetComponent<Animator>();
        animator.SetTrigger("Show");
        DisplayAvailableElements(selectionType, selectionCallback);
    }

    void DisplayAvailableElements(SelectionType selectionType, UnityAction<ElementType> selectionCallback)
    {
        GameObject prefab = prefabManager.ElementSelectionButton;

        ElementType[] elements = null;
        if (selectionType == SelectionType.Layout)
        {
            elements = ElementsManager.GetCreateLayoutElementTypes();
        }
        else if (selectionType == SelectionType.Landscape)
        {
            elements = ElementsManager.GetLandscapeElementTypes();
        }

        foreach (ElementType type in elements)
        {
            //add to grid
            GameObject buttonGameObject = (GameObject)Instantiate(prefab);
            ElementSelectionButton element = buttonGameObject.GetComponent<ElementSelectionButton>();
            element.prefabManager = prefabManager;
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position, so the grid can place the button.
            buttonGameObject.transform.SetParent(transform, false);
            element.ElementType = type;
            element.NumAvailableElements = -1;  // infinite
            // Each button forwards the chosen element type to the callback given to Show and
            // ignores which button sent it.
            element.OnElementChosen += delegate (ElementSelectionButton button, ElementType selectedElementType) {
                selectionCallback(selectedElementType);
            };
        }
    }

    void RemoveAllElements()
    {
        // Called from Hide so that the next Show starts from an empty grid instead of adding
        // duplicate buttons.
        transform.DestroyChildren();
    }
}
