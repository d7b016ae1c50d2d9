/*
 * A drag-to-delete area. The component stays disabled until a drag starts, so Update only runs
 * while a target exists. While enabled, Update projects the dragged object to screen space each
 * frame and tests whether it lies in a strip at the top centre. On entering or leaving that strip,
 * it fires the matching event and shows or hides a red overlay on the target. When a drag ends
 * inside the strip, the target is told OnElementRemoved, moved aside, destroyed after the next
 * fixed update, and the destroy sound plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Image), typeof(Animator), typeof(RectTransform))]
public class RemoveElementButton : MonoBehaviour
{
    public Image image;
    public Animator animator;
    public RectTransform rectTransform;
    public Image deleteAreaImage;
    public UnityAction OnElementEnteredRemoveArea = () => {};
    public UnityAction OnElementExitedRemoveArea = () => {};

    [Header("Audio feedback")]
    public AudioClip elementDestroyedSFX;
    public AudioSource sfxPlayer;

    private DragNotificationCenter dragNotificationCenter;

    private GameObject target;

    /// <summary>
    /// Set only by Update and reset after every drag end. Enter and exit events fire only when this
    /// value changes.
    /// </summary>
    private bool isTargetInsideBounds;

    private ElementSandboxRenderer elementSandboxRenderer;

    void Awake()
    {
        dragNotificationCenter = GetComponentInParent<DragNotificationCenter>();
        dragNotificationCenter.OnElementStartedDrag += OnElementStartedDrag;
        dragNotificationCenter.OnElementEndedDrag += OnElementEndedDrag;
        // Overrides any inspector assignment with the first Animator found on this object or its
        // children.
        animator = GetComponentInChildren<Animator>();

        // Starts transparent and disabled, and since OnDisable does not run here, the image is
        // hidden directly.
        image.color = new Color(1, 1, 1, 0);
        enabled = false;
    }

    void OnElementStartedDrag(GameObject target)
    {
        this.target = target;
        // The overlay renderer is optional. When the target has none, the enter and exit events
        // still fire.
        elementSandboxRenderer = target.GetComponent<ElementSandboxRenderer>();

        enabled = true;
    }

    void OnElementEndedDrag(GameObject target)
    {
        this.target = target;
        elementSandboxRenderer = null;
        enabled = false;

        // The value from the last Update decides removal, so dropping inside the strip deletes the
        // element.
        if(isTargetInsideBounds)
        {
            target.SendMessage("OnElementRemoved",null,SendMessageOptions.DontRequireReceiver);
            StartCoroutine(MoveElementFarAwayAndDestroyNextFrame(target));
            sfxPlayer.PlayOneShot(elementDestroyedSFX);
        }
            

        isTargetInsideBounds = false;
    }

    IEnumerator MoveElementFarAwayAndDestroyNextFrame(GameObject gameObject)
    {
        // The element is moved far off before destruction so it is out of the play area until
        // Destroy runs after the next fixed update.
        gameObject.transform.localPosition = new Vector3(-1000, -1000);
        yield return new WaitForFixedUpdate();
        Destroy(gameObject);
    }
    
    void Update()
    {
        
        Vector2 screenPosition = Camera.main.WorldToScreenPoint(target.transform.position);
        // The strip is the top 4% of the screen and 0.25 of its width around the centre. For
        // example, on a 1920×1080 screen a point at (1000, 1050) gives UV (0.52, 0.972): y ≥ 0.96
        // and x is inside 0.375–0.625, so it is inside the strip.
        float deleteAreaWidthUV = 0.125f;
	    Vector2 screenUV = new Vector2(screenPosition.x/Screen.width, screenPosition.y/Screen.height);
        if(screenUV.y >= 0.96f && screenUV.x >= 0.5f-deleteAreaWidthUV && screenUV.x <= 0.5f+deleteAreaWidthUV)
        {
            // The enter event and red overlay are triggered only on the transition into the strip,
            // not on every frame inside it.
            if(!isTargetInsideBounds)
            {
                OnElementEnteredRemoveArea();

                if(elementSandboxRenderer != null)
				{
					elementSandboxRenderer.ShowRedOverlay();
				}
            }
            isTargetInsideBounds = true;
        }
        else
        {
            if(isTargetInsideBounds)
            {
                OnElementExitedRemoveArea();
                if(elementSandboxRenderer != null)
				{
					elementSandboxRenderer.HideOverlay();
				}
            }
            isTargetInsideBounds = false;
        }
    }

	void OnEnable()
	{
		image.color = new Color(1,1,1,1);
		image.enabled = true;
		deleteAreaImage.enabled = true;
	}

	void OnDisable()
	{
		// Skips the visual reset when the Image reference is missing or already destroyed.
		if(!image)
			return;
			
		image.color = new Color(1,1,1,0);
		image.enabled = false;
		deleteAreaImage.enabled = false;
    }
}
