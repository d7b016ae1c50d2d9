using UnityEngine;

public class RotationHandler : MonoBehaviour
{
    private ElementControlHelper controlHelper;

    void Start()
    {
        controlHelper = transform.parent.GetComponent<ElementControlHelper>();
    }

    void OnInputCaptureStart(TouchCaptureScript.InputCoords inputCoords)
    {
        var screenBoundsPoint = inputCoords.world;
        Vector3 worldPoint = screenBoundsPoint;
        controlHelper.OnRotationInputCaptureStart(worldPoint);
    }

    void OnInputCaptureMoved(TouchCaptureScript.InputCoords inputCoords)
    {
        var screenBoundsPoint = inputCoords.world;
        Vector3 worldPoint = screenBoundsPoint;
        controlHelper.OnRotationInputCaptureMoved(worldPoint);
    }

    void OnInputCaptureStop(TouchCaptureScript.InputCoords inputCoords)
    {
        var screenBoundsPoint = inputCoords.world;
        Vector3 worldPoint =  screenBoundsPoint;
        controlHelper.OnRotationInputCaptureStop(worldPoint);
    }

    void OnSecondInputCaptureStart(TouchCaptureScript.InputCoords inputCoords)
    {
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
