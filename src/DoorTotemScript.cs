/*
 * Door totem with the same lifecycle as the bounce totem. It follows the GameController's play,
 * solution and create states, and in play mode it forwards an entering DoorEffectScript to
 * EnteredDoorTotem. An object linked through ActivateEffect blocks further entries until
 * DeactivateEffect or disableTotem clears the link.
 */
using UnityEngine;

public class DoorTotemScript : MonoBehaviour
{
    private bool isInPlayMode;

    private GameController gameController;

    private Animator totemAnimator;

    /// <summary>
    /// Non-null while an effect is linked; it gates OnTriggerEnter2D, and ActivateEffect,
    /// DeactivateEffect, disableTotem and OnDestroy manage it.
    /// </summary>
    private DoorEffectScript linkedObject;

    public float doorsActiveDuration = 2.0f;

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

        // Stale activate or deactivate triggers from an earlier run are cleared so only the
        // idle-play trigger takes effect.
        totemAnimator.ResetTrigger("totemActivate");
        totemAnimator.ResetTrigger("totemDeactivate");
        totemAnimator.SetTrigger("totemIdlePlay");

    }

    private void disableTotem()
    {
        isInPlayMode = false;

        totemAnimator.ResetTrigger("totemActivate");
        totemAnimator.ResetTrigger("totemDeactivate");
        // Clearing the link on leaving play means the next play session starts with an unlinked
        // totem.
        linkedObject = null;

        totemAnimator.SetTrigger("totemReset");
    }

    public void ActivateEffect(DoorEffectScript caller)
    {
        linkedObject = caller;

        totemAnimator.SetTrigger("totemActivate");
    }

    public void DeactivateEffect()
    {
        linkedObject = null;

        totemAnimator.SetTrigger("totemDeactivate");
    }

    private void OnTriggerEnter2D(Collider2D colliderObject)
    {
        // A linked object that Unity has destroyed evaluates false here, so it no longer blocks
        // entries.
        if (!isInPlayMode || linkedObject)
        {
            return;
        }

        var doorEffect = colliderObject.GetComponent<DoorEffectScript>();

        if (doorEffect != null)
        {
            doorEffect.EnteredDoorTotem(this);
        }
    }
}
