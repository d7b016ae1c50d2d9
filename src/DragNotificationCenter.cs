using UnityEngine;
using UnityEngine.Events;

public class DragNotificationCenter : MonoBehaviour {

    public event UnityAction<GameObject> OnElementStartedDrag;
    public event UnityAction<GameObject> OnElementEndedDrag;

	public void ElementStartedDrag(GameObject target){
        OnElementStartedDrag(target);        
	}

    public void ElementEndedDrag(GameObject target)
    {
        OnElementEndedDrag(target);
    }
}
