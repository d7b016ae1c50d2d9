/*
 * Tracks up to two touches and reports them through SendMessage to one captured object. That
 * object is either set from outside or found with a 2D raycast under a new first touch that is not
 * over UI. Each frame with touches, the first finger sends start, move and stop messages, and then
 * the second finger does the same but only while an object is captured. Once neither finger is
 * tracked, the capture is dropped. Finger IDs share state across frames, and -500 marks an
 * untracked finger. Every message carries the point in screen, viewport and world space.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchCaptureScript : MonoBehaviour
{

    /// <summary>
    /// The struct is passed to receivers as a copy, so they cannot change the script's stored
    /// coordinates.
    /// </summary>
    public struct InputCoords
    {
        public Vector3 world;
        public Vector2 screen, viewport;
    }

    public LayerMask layersToCapture;

    private GameObject objectBeingCaptured = null;
    private PointerEventData pointerEventData = null;
    /// <summary>
    /// Checks test for any negative value, so -500 only needs to be below every real finger ID.
    /// </summary>
    private int _secondFingerID = -500;
    private int _firstFingerID = -500;

    InputCoords firstFingerCoords = new InputCoords();
    InputCoords secondFingerCoords = new InputCoords();

    private List<RaycastResult> hits = new List<RaycastResult>();


    /// <summary>
    /// It reads touch 0, so call it only while a touch is active.
    /// </summary>
    public void SetObjectBeingCapturedByFirstTouch(GameObject gameObject)
    {
        objectBeingCaptured = gameObject;
        _firstFingerID = FirstFingerId();
    }

    bool IsFingerOverUIElement(int _fingerId) {
        // The event data and the hits list are reused, so no new objects are made per query.
        if (pointerEventData == null) pointerEventData = new PointerEventData(EventSystem.current);
        else pointerEventData.Reset();
        pointerEventData.position = FingerScreenPosition(_fingerId);

        hits.Clear();
        EventSystem.current.RaycastAll(pointerEventData, hits);
        foreach (var hit in hits) {
            // Any valid hit from any raycaster counts as over UI.
            if (hit.isValid) {
                return true;
            }
        }
        return false;
    }

    void Update()
    {
        if (shouldIgnoreFingerEvent())
        {
            return;
        }
        HandleFirstFinger();
        HandleSecondFinger();
        // The capture ends only when both fingers have been released.
        if (_firstFingerID < 0 && _secondFingerID < 0 && objectBeingCaptured != null)
        {
            objectBeingCaptured = null;
        }
    }

    private void HandleFirstFinger()
    {
        if (_firstFingerID < 0)
        {
            // If touch 0 is the tracked second finger, adoption waits, so both IDs never point to
            // one touch.
            if (FirstFingerId() == _secondFingerID)
            {
                return;
            }
            _firstFingerID = FirstFingerId();
        }


        // A touch that begins over UI neither starts a capture nor sends a start message.
        if (WasFingerPressedThisFrame(_firstFingerID) && !IsFingerOverUIElement(_firstFingerID))
        {
            firstFingerCoords.screen = FingerScreenPosition(_firstFingerID);
            firstFingerCoords.viewport = Camera.main.ScreenToViewportPoint(firstFingerCoords.screen);
            firstFingerCoords.world = (Camera.main.ScreenToWorldPoint(firstFingerCoords.screen));

            if (objectBeingCaptured == null)
            {
                // A raycast with zero direction only hits colliders that overlap the point, on the
                // chosen layers. Missing every collider ends the frame's handling.
                RaycastHit2D hit = Physics2D.Raycast(firstFingerCoords.world, Vector2.zero, Mathf.Infinity, layersToCapture);
                if (hit.collider == null)
                {
                    return;
                }
                _firstFingerID = FirstFingerId();
                objectBeingCaptured = hit.collider.gameObject;
            }

            // The start message is also sent when the object was set from outside. With
            // DontRequireReceiver, an object without a handler is not an error.
            objectBeingCaptured.SendMessage("OnInputCaptureStart", firstFingerCoords, SendMessageOptions.DontRequireReceiver);

        }
        else if (WasFingerReleasedThisFrame(_firstFingerID))
        {
            if (objectBeingCaptured != null)
            {
                firstFingerCoords.screen = FingerScreenPosition(_firstFingerID);
                firstFingerCoords.viewport = Camera.main.ScreenToViewportPoint(firstFingerCoords.screen);
                firstFingerCoords.world = (Camera.main.ScreenToWorldPoint(firstFingerCoords.screen));

                objectBeingCaptured.SendMessage("OnInputCaptureStop", firstFingerCoords, SendMessageOptions.DontRequireReceiver);
            }
            // Resetting the ID lets the next frame adopt whichever touch is then at index 0.
            _firstFingerID = -500;
        }
        else if (objectBeingCaptured != null)
        {
            Vector2 newPos = FingerScreenPosition(_firstFingerID);
            // Frames where the finger does not move send nothing.
            if (firstFingerCoords.screen != newPos)
            {
                firstFingerCoords.screen = newPos;
                firstFingerCoords.viewport = Camera.main.ScreenToViewportPoint(firstFingerCoords.screen);
                firstFingerCoords.world = (Camera.main.ScreenToWorldPoint(firstFingerCoords.screen));

                objectBeingCaptured.SendMessage("OnInputCaptureMoved", firstFingerCoords, SendMessageOptions.DontRequireReceiver);

            }
        }
    }

    private void HandleSecondFinger()
    {
		if (objectBeingCaptured == null)
		{
			return;
		}
        // With one touch and no tracked second finger there is nothing to do.
        if (Input.touchCount <= 1 && _secondFingerID < 0) {
            return;
        }
        if (_secondFingerID < 0)
        {
            // The chosen touch is the last one by index whose ID differs from the first finger.
            _secondFingerID = SecondFingerId();
        }
        Touch touch = TouchWithFingerId(_secondFingerID);
        if (touch.phase == TouchPhase.Began)
        {
            _secondFingerID = touch.fingerId;
            secondFingerCoords.screen = touch.position;
            secondFingerCoords.viewport = Camera.main.ScreenToViewportPoint(secondFingerCoords.screen);
            secondFingerCoords.world = (Camera.main.ScreenToWorldPoint(secondFingerCoords.screen));

            objectBeingCaptured.SendMessage("OnSecondInputCaptureStart", secondFingerCoords, SendMessageOptions.DontRequireReceiver);
        }
        else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            secondFingerCoords.screen = touch.position;
            secondFingerCoords.viewport = Camera.main.ScreenToViewportPoint(secondFingerCoords.screen);
            secondFingerCoords.world = (Camera.main.ScreenToWorldPoint(secondFingerCoords.screen));


            objectBeingCaptured.SendMessage("OnSecondInputCaptureStop", secondFingerCoords, SendMessageOptions.DontRequireReceiver);
            _secondFingerID = -500;
        }
        else if (secondFingerCoords.screen != touch.position)
        {
            secondFingerCoords.screen = touch.position;
            secondFingerCoords.viewport = Camera.main.ScreenToViewportPoint(secondFingerCoords.screen);
            secondFingerCoords.world = (Camera.main.ScreenToWorldPoint(secondFingerCoords.screen));

            objectBeingCaptured.SendMessage("OnSecondInputCaptureMoved", secondFingerCoords, SendMessageOptions.DontRequireReceiver);
        }
    }

    private bool shouldIgnoreFingerEvent()
    {
        return Input.touchCount <= 0;
    }

    //A "press" is the first frame of the finger being down.
    private bool WasFingerPressedThisFrame(int fingerId)
    {

        return TouchWithFingerId(fingerId).phase == TouchPhase.Began;
    }

    //A "release" is defined as the first frame after the finger has left the screen
    private bool WasFingerReleasedThisFrame(int fingerId)
    {
        Touch touch = TouchWithFingerId(fingerId);
        return touch.phase == TouchPhase.Ended || touch. phase == TouchPhase.Canceled;
    }

    private Vector2 FingerScreenPosition(int fingerId)
    {
        return TouchWithFingerId(fingerId).position;
    }

    /// <summary>
    /// If no finger is tracked, this adopts touch 0. The Vector3 result is narrowed to Vector2,
    /// which drops z.
    /// </summary>
    public Vector2 FirstFingerPositionWorldCoord()
    {

        if (_firstFingerID < 0)
        {
            _firstFingerID = FirstFingerId();
        }
        return Camera.main.ScreenToWorldPoint(FingerScreenPosition(_firstFingerID));
    }

    private int FirstFingerId() {
        return Input.GetTouch(0).fingerId;
    }


    private int SecondFingerId() {
        return TouchWithDifferentFingerId(_firstFingerID).fingerId;
    }

    private Touch TouchWithFingerId(int id) {
        // Touches are scanned from the highest index down. If no active touch has the ID, the
        // method throws UnityException.
        for (int ui = Input.touchCount; ui > 0; --ui) {
            Touch touch = Input.GetTouch(ui-1);
            if (touch.fingerId == id) return touch;
        }
        throw new UnityException();
    }

    private Touch TouchWithDifferentFingerId(int id) {
        for (int ui = Input.touchCount; ui > 0; --ui)
        {
            Touch touch = Input.GetTouch(ui - 1);
            // With a single touch whose ID equals id, nothing matches and the method throws.
            if (touch.fingerId != id) return touch;
        }
        throw new UnityException();
    }


}
