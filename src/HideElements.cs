/*
 * Switches level elements between normal selection and a hide-toggle mode for as long as this
 * component is enabled. Enabling it turns off SelectableObjectScript on every layout and solution
 * element from ElementPlacer and enables or adds an ElementHideToggle on each one except altars
 * and collectables; disabling it reverses that. The component disables itself in Awake, so the
 * mode begins only when something enables it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideElements : MonoBehaviour
{
    public ElementPlacer elementPlacer;

    /// <summary>
    /// Set on application quit so that an OnDisable during shutdown skips restoring the elements.
    /// </summary>
    private bool isShuttingDown;

    void Awake()
    {
        // disable immediately
        this.enabled = false;
        Hide();
    }

    void OnEnable()
    {
        Show();
    }

    void OnApplicationQuit()
    {
        isShuttingDown = true;
    }

    void OnDisable()
    {
        if (isShuttingDown)
        {
            return;
        }

        Hide();
        RemoveHideToggleComponentToTheElements();
    }

    void Hide()
    {
    }

    void Show()
    {
        AddHideToggleComponentToTheElements();
    }

    void AddHideToggleComponentToTheElements()
    {
        GameObject[] layoutElements = elementPlacer.GetAllLayoutElements();
        GameObject[] solutionElements = elementPlacer.GetAllSolutionElements();

        foreach (GameObject element in layoutElements)
        {
            AddHideToggleComponentToElement(element);
        }

        foreach (GameObject element in solutionElements)
        {
            AddHideToggleComponentToElement(element);
        }
    }

    void AddHideToggleComponentToElement(GameObject elementGameObject)
    {
        // Each element needs SelectableObjectScript and ElementConfiguration, or this throws.
        // Selection is turned off even for altars and collectables before they are skipped, so
        // they stay unselectable while the mode is active.
        elementGameObject.GetComponent<SelectableObjectScript>().enabled = false;

        ElementConfiguration elementConfiguration = elementGameObject.GetComponent<ElementConfiguration>();
        if ((elementConfiguration.type == ElementType.Altar) || (elementConfiguration.type == ElementType.Collectable))
        {
            return;
        }

        // An ElementHideToggle left from an earlier activation is re-enabled rather than a second
        // one added.
        if (elementGameObject.GetComponent<ElementHideToggle>() != null)
        {
            elementGameObject.GetComponent<ElementHideToggle>().enabled = true;
        }
        else
        {
            elementGameObject.AddComponent<ElementHideToggle>();
        }
    }

    void RemoveHideToggleComponentFromElement(GameObject elementGameObject)
    {
        // Selection is restored on every element, altars and collectables included; the toggle is
        // only disabled, not removed, so the next Show re-enables it.
        elementGameObject.GetComponent<SelectableObjectScript>().enabled = true;
        if (elementGameObject.GetComponent<ElementHideToggle>() != null)
        {
            elementGameObject.GetComponent<ElementHideToggle>().enabled = false;
        }
    }

    void RemoveHideToggleComponentToTheElements()
    {
        GameObject[] layoutElements = elementPlacer.GetAllLayoutElements();
        GameObject[] solutionElements = elementPlacer.GetAllSolutionElements();

        foreach (GameObject element in layoutElements)
        {
            RemoveHideToggleComponentFromElement(element);
        }

        foreach (GameObject element in solutionElements)
        {
            RemoveHideToggleComponentFromElement(element);
        }
    }
}
