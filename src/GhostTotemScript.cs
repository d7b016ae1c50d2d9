/*
 * Ghost totem that, in play mode, claims an entering object whose GhostEffectScript has no
 * associated totem. It then plays its sound, sets the activate trigger, links the object and
 * starts the object's ghost effect. When the effect finishes, GhostEffectScript calls
 * DeactivateEffect, which unlinks the object and sets the deactivate trigger. The solution and
 * create states stop the sound, reset the animator and drop the link.
 */
using UnityEngine;

public class GhostTotemScript : MonoBehaviour
{
    private bool isInPlayMode;

    private GameController gameController;

    private Animator totemAnimator;

    private GhostEffectScript linkedObject;

    public AudioSource ghostSFX;

    /// <summary>
    /// The effect's length in seconds of fixed-step time, after which the ghosted object stays
    /// ghosted until it touches no layers.
    /// </summary>
    [Range(0.0f, float.MaxValue)]
    public float ghostDuration = 2.5f;

    /// <summary>
    /// Used as the sprite alpha during the effect: 0 is fully transparent and 1 is opaque.
    /// </summary>
    [Range(0.0f,1.0f)]
    public float ghostTransparency = 0.5f;

    // Use this for initialization
    void Start()
    {
        totemAnimator = GetComponent<Animator>();
        gameController = GetComponentInParent<GameController>();

        configureInitialProperties();

        gameController.OnPlayStateEntered += enableTotem;
        gameController.OnSolutionStateEntered += disableTotem;
        gameController.OnCreateStateEntered += disableTotem;
    }

    void OnDestroy()
    {
        linkedObject = null;

        gameController.OnPlayStateEntered -= enableTotem;
        gameController.OnSolutionStateEntered -= disableTotem;
        gameController.OnCreateStateEntered -= disableTotem;
    }

    private void configureInitialProperties()
    {
        isInPlayMode = false;
    }

    private void enableTotem()
    {
        isInPlayMode = true;

        totemAnimator.ResetTrigger("totemActivate");
        totemAnimator.ResetTrigger("totemDeactivate");
        totemAnimator.SetTrigger("totemIdlePlay");
    }

    private void disableTotem()
    {
        isInPlayMode = false;

        // The sound is stopped here because an effect interrupted by a state change would
        // otherwise keep playing it.
        ghostSFX.Stop();
        totemAnimator.ResetTrigger("totemActivate");
        totemAnimator.ResetTrigger("totemDeactivate");
        linkedObject = null;

        totemAnimator.SetTrigger("totemReset");
    }

    public void DeactivateEffect()
    {
        linkedObject = null;

        totemAnimator.SetTrigger("totemDeactivate");
    }

    private void OnTriggerEnter2D(Collider2D colliderObject)
    {
        if (!isInPlayMode || linkedObject)
        {
            return;
        }

        var ghostEffect = colliderObject.GetComponent<GhostEffectScript>();

        // Requiring a null AssociatedTotem keeps this totem from claiming an object that another
        // totem is already ghosting.
        if (ghostEffect != null && ghostEffect.AssociatedTotem == null )
        {
            ghostSFX.Play();
            totemAnimator.SetTrigger("totemActivate");
            // The link blocks further entries until DeactivateEffect or disableTotem clears it.
            linkedObject = ghostEffect;
            linkedObject.EnteredGhostTotem(this);
        }
    }
}
