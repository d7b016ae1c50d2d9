/*
 * Drives a totem's animator through game-state changes, and in play mode tells a
 * BounceEffectScript when its object enters the totem's trigger. Start subscribes to the
 * GameController found on a parent, and OnDestroy unsubscribes, so Start must have run before the
 * object is destroyed. Play state arms the totem, while the solution and create states disarm it
 * and drop any linked object. While an object is linked, new trigger entries are ignored until
 * DeactivateEffect or disableTotem clears the link.
 */
using UnityEngine;

public class BounceTotemScript : MonoBehaviour
{
    private bool isInPlayMode;

    private GameController gameController;

    private Animator totemAnimator;

    /// <summary>
    /// Set by ActivateEffect and cleared by DeactivateEffect, disableTotem or OnDestroy; while it
    /// holds an object, OnTriggerEnter2D returns early.
    /// </summary>
    private BounceEffectScript linkedObject;

    [Header("Impulse parameters")]
    public PhysicsMaterial2D bounceMaterial;

    public float effectDuration = 2.0f;

    [Header("Other parameters")]
    public LayerMask affectsCollisionLayer;

    public AudioClip bounceClip;

    public float soundPitchVariation = 0.1f;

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
        
        // Pending activate and deactivate triggers are cleared first so a leftover one cannot fire
        // after the idle-play transition.
        totemAnimator.ResetTrigger("totemActivate");
        totemAnimator.ResetTrigger("totemDeactivate");
        totemAnimator.SetTrigger("totemIdlePlay");
    }

    private void disableTotem()
    {
        isInPlayMode = false;

        totemAnimator.ResetTrigger("totemActivate");
        totemAnimator.ResetTrigger("totemDeactivate");
        // Dropping the link here lets the totem accept a new object the next time play starts.
        linkedObject = null;

        totemAnimator.SetTrigger("totemReset");
    }

    public void ActivateEffect(BounceEffectScript caller)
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
        // Uses Unity's object truth test, so a linked object that has been destroyed counts as
        // absent and entries are accepted again.
        if (!isInPlayMode || linkedObject)
        {
            return;
        }

        var bounceEffect = colliderObject.GetComponent<BounceEffectScript>();

        if (bounceEffect != null)
        {
            bounceEffect.EnteredBounceTotem(this);
        }
    }
}
