/*
 * Raises OnDestroyEvent with its own GameObject when destroyed, if anything subscribed.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnDestroyObserverScript : MonoBehaviour
{
    public event UnityAction<GameObject> OnDestroyEvent;

    void OnDestroy()
    {
        if (OnDestroyEvent != null)
        {
            OnDestroyEvent(gameObject);
        }
    }
}
