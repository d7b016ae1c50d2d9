/*
 * Relays touch messages, received by method name, to the ElementControlHelper on the parent
 * object. First-touch start, move and stop become the helper's rotation calls with world
 * coordinates. Second-touch events are re-sent to the helper as messages carrying the full
 * coordinates.
 */
using UnityEngine;

public class RotationHandler : MonoBehaviour
{
    private ElementControlHelper controlHelper;

    void Start()
    {
        // This needs a parent that has an ElementControlHelper.
        controlHelper = transform.parent.GetComponent<ElementControlHelper>();
    }

    void OnInputCaptureStart(TouchCaptureScript.InputCoords inputCoords)
    {
        controlHelper.OnRotationInputCaptureStart(inputCoords.world);
    }

    void OnInputCaptureMoved(TouchCaptureScript.InputCoords inputCoords)
    {
        controlHelper.OnRotationInputCaptureMoved(inputCoords.world);
    }

    void OnInputCaptureStop(TouchCaptureScript.InputCoords inputCoords)
    {
        controlHelper.OnRotationInputCaptureStop(inputCoords.world);
    }

    void OnSecondInputCaptureStart(TouchCaptureScript.InputCoords inputCoords)
    {
        // With DontRequireReceiver, a helper that has no handler for this message ignores it and
        // raises no error.
        controlHelper.SendMessage("OnSecondInputCaptureStart", inputCoords, SendMessageOptions.DontRequireReceiver);
    }

    void OnSecondInputCaptureMoved(TouchCaptureScript.InputCoords inputCoords)
    {
        controlHelper.SendMessage("OnSecondInputCaptureMoved", inputCoords, SendMessageOptions.DontRequireReceiver);
    }

    void OnSecondInputCaptureStop(TouchCaptureScript.InputCoords inputCoords)
    {
        controlHelper.SendMessage("OnSecondInputCaptureStop", inputCoords, SendMessageOptions.DontRequireReceiver);
    }
}
