/*
 * Makes an object bouncy for a while after it enters a bounce totem: the collider's shared physics
 * material is swapped for the totem's, the sprite turns green, and each collision during the
 * effect plays the totem's clip at a random pitch. EnteredBounceTotem links the totem, sets the
 * remaining time and starts bounceEffectRoutine, which counts that time down on fixed steps while
 * play mode lasts and then restores the material and colour. The GameController's solution and
 * create events stop the routine and reset everything at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BounceEffectScript : MonoBehaviour
{
    private bool isInPlayMode;

    private bool isEffectActive;

    private GameController gameController;

    private AudioSource audioSource;

    private SpriteRenderer objectRenderer;

    private Collider2D objectCollider;

    /// <summary>
    /// Captured in Start before any totem changes it; both the effect's end and the sandbox reset
    /// put it back.
    /// </summary>
    private PhysicsMaterial2D oldColliderMaterial;

    private Coroutine processEffectRoutine;

    private float effectTime;

    public BounceTotemScript AssociatedTotem { get; private set; }

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        objectRenderer = GetComponentInChildren<SpriteRenderer>();
        objectCollider = GetComponent<Collider2D>();
        gameController = GetComponentInParent<GameController>();


        configureInitialProperties();

        gameController.OnPlayStateEntered += enteredPlayMode;
        gameController.OnSolutionStateEntered += resetForSandboxMode;
        gameController.OnCreateStateEntered += resetForSandboxMode;
    }

    void OnDestroy()
    {
        gameController.OnPlayStateEntered -= enteredPlayMode;
        gameController.OnSolutionStateEntered -= resetForSandboxMode;
        gameController.OnCreateStateEntered -= resetForSandboxMode;
    }

    void configureInitialProperties()
    {
        isInPlayMode = false;
        isEffectActive = false;

        oldColliderMaterial = objectCollider.sharedMaterial;
    }

    private void enteredPlayMode()
    {
        isInPlayMode = true;
    }

    private void resetForSandboxMode()
    {
        isInPlayMode = false;
        isEffectActive = false;
        effectTime = 0.0f;

        objectCollider.sharedMaterial = oldColliderMaterial;
        objectRenderer.color = Color.white;

        AssociatedTotem = null;

        if(processEffectRoutine != null)
        {
            StopCoroutine(processEffectRoutine);
            processEffectRoutine = null;
        }
    }

    public void EnteredBounceTotem(BounceTotemScript totem)
    {
        // Only one totem is linked at a time, so the previous one is told to deactivate before the
        // new one takes over.
        if(AssociatedTotem != null)
        {
            AssociatedTotem.DeactivateEffect();
        }

        // Keeps the longer of the two times, so re-entering never shortens the effect: 1.5 s left
        // and a 1 s totem still leave 1.5 s.
        effectTime = Mathf.Max(effectTime, totem.effectDuration);

        AssociatedTotem = totem;
        AssociatedTotem.ActivateEffect(this);
        objectCollider.sharedMaterial = AssociatedTotem.bounceMaterial;

        // A running routine picks up the extended time and the new totem on its own, so no second
        // one is started.
        if(!isEffectActive)
        {
            processEffectRoutine = StartCoroutine(bounceEffectRoutine());
        }
    }

    IEnumerator bounceEffectRoutine()
    {
        isEffectActive = true;

        objectCollider.sharedMaterial = AssociatedTotem.bounceMaterial;
        objectRenderer.color = Color.green;

        while (isInPlayMode && effectTime > 0.0f)
        {
            yield return new WaitForFixedUpdate();
            
            effectTime -= Time.fixedDeltaTime;
        }

        AssociatedTotem.DeactivateEffect();
        AssociatedTotem = null;

        objectCollider.sharedMaterial = oldColliderMaterial;
        objectRenderer.color = Color.white;

        isEffectActive = false;
    }

    private void OnCollisionEnter2D(Collision2D collisionObject)
    {
        if(isEffectActive)
        {
            var pitchVariation = AssociatedTotem.soundPitchVariation;

            // With a variation of 0.1 the pitch falls between 0.9 and 1.1.
            audioSource.pitch = 1 + Random.Range(-pitchVariation, pitchVariation);

            audioSource.PlayOneShot(AssociatedTotem.bounceClip);
        }
    }
}
