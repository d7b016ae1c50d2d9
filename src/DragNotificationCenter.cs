/*
 * Passes a GameObject's drag start and drag end on to whatever code has subscribed to these two
 * events.
 */
using UnityEngine;
using UnityEngine.Events;

public class DragNotificationCenter : MonoBehaviour {

    /// <summary>
    /// The empty delegate keeps each event non-null, so raising it with no subscribers does not
    /// throw.
    /// </summary>
    public event UnityAction<GameObject> OnElementStartedDrag = delegate { };
    public event UnityAction<GameObject> OnElementEndedDrag = delegate { };

	public void ElementStartedDrag(GameObject target){
        OnElementStartedDrag(target);        
	}

    public void ElementEndedDrag(GameObject target)
    {
        OnElementEndedDrag(target);
    }
}
