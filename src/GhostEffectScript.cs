/*
 * Makes an object semi-transparent and non-colliding after it enters a GhostTotemScript, then
 * restores it when the effect ends. EnteredGhostTotem starts a coroutine that switches the
 * collider to a trigger and lowers the sprite's alpha. The coroutine counts fixed steps up to the
 * totem's ghostDuration, then waits until the collider touches no layers before restoring the
 * object and calling the totem's DeactivateEffect. Leaving play mode stops the coroutine and
 * resets the tint, the totem link and the active flag through resetForSandboxMode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GhostEffectScript : MonoBehaviour
{
    private bool isInPlayMode;

    private GameController gameController;

    private SpriteRenderer objectRenderer;

    private Collider2D objectCollider;

    /// <summary>
    /// Non-null while the ghost effect runs; GhostTotemScript refuses objects whose value is
    /// already set, so only one totem can claim an object at a time.
    /// </summary>
    public GhostTotemScript AssociatedTotem { get; private set; }

    private Coroutine processGhostRoutine;

    /// <summary>
    /// Guards EnteredGhostTotem so that re-entering a totem during the effect does not start a
    /// second coroutine.
    /// </summary>
    private bool isGhostActive;

    // Use this for initialization
    void Start()
    {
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
    }

    private void enteredPlayMode()
    {
        isInPlayMode = true;
    }

    private void resetForSandboxMode()
    {
        isInPlayMode = false;

        if(processGhostRoutine != null)
        {
            // The coroutine is stopped here, so its play-mode cleanup never runs and the reset
            // below takes its place.
            StopCoroutine(processGhostRoutine);
        }

        AssociatedTotem = null;
        objectRenderer.color = Color.white;

        isGhostActive = false;
    }

    public void EnteredGhostTotem(GhostTotemScript totem)
    {
        if(!isGhostActive)
        {
            isGhostActive = true;
            AssociatedTotem = totem;
            // For example, with ghostDuration 2.5 and fixedDeltaTime 0.02, about 125 fixed steps
            // pass before the loop starts checking whether the collider still overlaps anything.
            processGhostRoutine = StartCoroutine(processGhostEffect(totem.ghostDuration, totem.ghostTransparency));
        }
    }

    IEnumerator processGhostEffect(float ghostDuration, float spriteTransparency)
    {
        var spriteTint = objectRenderer.color;

        // The totem's ghostTransparency becomes the sprite's alpha, while the colour channels are
        // kept.
        spriteTint.a = spriteTransparency;

        // object layer doesn't collide with the eyes layer, ignoring the
        // collison routines.
        objectCollider.isTrigger = true;

        objectRenderer.color = spriteTint;

        float totalTime = 0.0f;

        // isInPlayMode is checked again after every fixed step, so the loop also ends if play mode
        // is left.
        while(isInPlayMode)
        {
            yield return new WaitForFixedUpdate();

            // keep the routine going until the time runs out
            if (totalTime < ghostDuration)
            {
                // accumulate fixed time
                totalTime += Time.fixedDeltaTime;
            }
            // after the ghost timer runs out, keep the effect until the object has left the
            // ghost eye effect.
            else if(!objectCollider.IsTouchingLayers())
            {
                break;
            }
        }

        // if the game is in play mode, the effect will stop normally.
        if(isInPlayMode)
        {
            restoreCollisions();

            // This unlinks the totem's object so the totem can accept another one.
            AssociatedTotem.DeactivateEffect();
            AssociatedTotem = null;
        }
    }

    private void restoreCollisions()
    {
        objectCollider.isTrigger = false;
        objectRenderer.color = Color.white;
        // Clearing the flag lets a later totem entry start the effect again.
        isGhostActive = false;
    }
}
