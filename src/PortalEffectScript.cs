/*
 * Moves an object between two portals with an animated fade. EnteredPortal starts
 * portalTravelling, which puts the object on an attraction layer, waits until it has stayed near
 * the source portal's centre for the portal's delay, fades it out, places it at the destination
 * and fades it back in with the velocity it had on entry. teleportFadeOut and teleportFadeIn drive
 * the sprite colour and the shader's additive tint from the same curves, one forwards and one
 * backwards. Throughout, the routine checks play mode and the destroyed flag, restoring the
 * starting layer and, when the object leaves or is destroyed, clearing isTravelling and
 * IsPortalActive and telling the source portal the object left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PortalEffectScript : MonoBehaviour
{
    [Header("Additive Tint Animation")]
    public AnimationCurve additiveTintAnimation;

    [Header("Default Color Animation")]
    public AnimationCurve blackAnimation;
    public AnimationCurve alphaAnimation;

    [Range(0.1f, 1.0f)]
    public float totalAnimationTime = 0.25f;

    private GameController gameController;

    private ObjectPhysicalPropertiesController rigidbodyPhysicalController;

    private Rigidbody2D movingObject;

    /// <summary>
    /// Recorded in Start; every way the travel routine ends, and the sandbox reset, put the object
    /// back on this layer.
    /// </summary>
    private int collisionLayerAtStart;

    private int portalAttractionLayer;

    private SpriteRenderer spriteRenderer;

    private SpriteCustomShader tintShader;

    [HideInInspector]
    public Color fadeReferenceColor = Color.white;

    public bool isTravelling { get; private set; }

    private Coroutine travellingCoroutine;

    private bool isInPlayMode;

    // Use this for initialization
    void Start()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        tintShader = GetComponentInChildren<SpriteCustomShader>();
        movingObject = GetComponent<Rigidbody2D>();
        gameController = GetComponentInParent<GameController>();
        rigidbodyPhysicalController = GetComponent<ObjectPhysicalPropertiesController>();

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

    private void configureInitialProperties()
    {
        isTravelling = false;

        collisionLayerAtStart = gameObject.layer;
    }

    private void enteredPlayMode()
    {
        isInPlayMode = true;
    }

    private void resetForSandboxMode()
    {
        isInPlayMode = false;

        if(travellingCoroutine != null)
        {
            // StopAllCoroutines also ends any fade that portalTravelling started on this
            // component, which stopping the outer routine alone would not.
            StopAllCoroutines();
            travellingCoroutine = null;
        }

        if(tintShader != null)
        {
            tintShader.additiveTint = Color.clear;
        }

        gameObject.layer = collisionLayerAtStart;

        spriteRenderer.color = Color.white;

        isTravelling = false;
    }

    public void EnteredPortal (PortalScript source, PortalScript destinationPortal)
    {
        isTravelling = true;

        travellingCoroutine = StartCoroutine(portalTravelling(source, destinationPortal));
    }

    private IEnumerator portalTravelling(PortalScript source, PortalScript destinationPortal)
    {
        // preserve the velocity at start, needs to be applied when a loop
        // is awaiting teleport.
        var velocityOnEnter = movingObject.velocity;

        gameObject.layer = LayerMask.NameToLayer("PortalAttractionLayer");

        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        var offsetToCenter = Vector2.zero;

        Vector2 portalCenter = source.transform.position;

        float timeToWait = source.teleportAttractionDelay;
        
        // Leaving the collider or play mode ends the trip below; a destroyed object still goes
        // through the fade-out before the trip is cancelled.
        while (isInPlayMode && timeToWait > 0 &&
            !rigidbodyPhysicalController.IsObjectDestroyed && movingObject.IsTouching(source.attractionCollider))
        {
            // wait until the physics calculation is over
            yield return new WaitForFixedUpdate();

            // get the vector offset from the center to movingObject
            offsetToCenter = movingObject.position - portalCenter;
            
            // The threshold is compared with the squared distance, so 0.04 means within 0.2 units
            // of the centre; any step outside it restarts the full delay, so the object must stay
            // close for the whole delay in a row.
            if (offsetToCenter.sqrMagnitude <= source.positionFreezeThreshold)
            {
                // decrement the time value
                timeToWait -= Time.fixedDeltaTime;
            }
            else
            {
                // restate the value of the attraction.
                timeToWait = source.teleportAttractionDelay;
            }
        }
        
        // Reaching here in play mode while still touching means the hold delay ran out or the
        // object was destroyed.
        if(isInPlayMode)
        {
            // object has left the portal attraction collider, portal shuts back down.
            if (!movingObject.IsTouching(source.attractionCollider))
            {
                gameObject.layer = collisionLayerAtStart;

                isTravelling = false;

                rigidbodyPhysicalController.IsPortalActive = false;

                source.objectExitedPortal();

                yield break;
            }
        }
        else
        {
            gameObject.layer = collisionLayerAtStart;

            yield break;
        }

        // even if there is no portal attraction effect, the coroutine
        // waits for a couple more frames.
        yield return StartCoroutine( teleportFadeOut(source) );

        // restore the layer, if the sandbox mode has changed don't continue the execution.
        // if the object has been destroyed, the portal will shut down
        if (!isInPlayMode)
        {
            gameObject.layer = collisionLayerAtStart;

            yield break;
        }
        else if (rigidbodyPhysicalController.IsObjectDestroyed)
        {
            isTravelling = false;

            rigidbodyPhysicalController.IsPortalActive = false;

            source.objectExitedPortal();

            gameObject.layer = collisionLayerAtStart;

            yield break;
        }

        // The body stays kinematic through the jump and is only made dynamic again after the
        // fade-in, when the saved velocity is put back.
        gameObject.layer = LayerMask.NameToLayer("PlayerWorldBackground");
        movingObject.isKinematic = true;

        if(!isInPlayMode)
        {
            gameObject.layer = collisionLayerAtStart;

            yield break;
        }

        movingObject.position = destinationPortal.transform.position;
        gameObject.layer = collisionLayerAtStart;

        yield return new WaitForFixedUpdate();

        // The source portal is released one fixed step after the object is placed at the
        // destination.
        source.objectExitedPortal();

        if (isInPlayMode)
        {
            // restart the movement
            yield return StartCoroutine(teleportFadeIn(destinationPortal));

            movingObject.velocity = velocityOnEnter;
            movingObject.isKinematic = false;

            // The flags stay set until the object stops touching the destination's teleport
            // trigger; the do-while waits at least one step even if it has already left.
            do
            {
                yield return new WaitForFixedUpdate();

            } while (movingObject.IsTouching(destinationPortal.teleportTrigger));
        }

        // the object is now outside the destination teleporter.
        // after some time, the edge teleporter should be ready again.
        rigidbodyPhysicalController.IsPortalActive = false;

        isTravelling = false;
    }

    /// <summary>
    /// Normalised time grows by fixedDeltaTime / totalAnimationTime each fixed step: 0.02 / 0.25 =
    /// 0.08, so about 13 steps reach 1. soundTimer counts down in the same units, so the sample
    /// plays once, on the second step.
    /// </summary>
    IEnumerator teleportFadeOut(PortalScript portal)
    {
        var normalizedAnimationTime = 0.0f;

        var soundTimer = 0.1f;

        var soundPlayed = false;

        while ( normalizedAnimationTime < 1.0f)
        {
            // wait for animation to finish
            yield return new WaitForFixedUpdate();

            float scaledDeltaTime = Time.fixedDeltaTime / totalAnimationTime;

            normalizedAnimationTime += scaledDeltaTime;

            soundTimer -= scaledDeltaTime;

            if(!soundPlayed && soundTimer <= 0.0f)
            {
                portal.playTeleportSample();
                soundPlayed = true;
            }

            // RGB follows the reference colour scaled by the black curve, while alpha comes
            // straight from the alpha curve.
            var colorEvaluate = blackAnimation.Evaluate(normalizedAnimationTime);

            var spriteAnimatedTint = new Color();
            spriteAnimatedTint.r = fadeReferenceColor.r * colorEvaluate;
            spriteAnimatedTint.g = fadeReferenceColor.g * colorEvaluate;
            spriteAnimatedTint.b = fadeReferenceColor.b * colorEvaluate;
            spriteAnimatedTint.a = alphaAnimation.Evaluate(normalizedAnimationTime);

            spriteRenderer.color = spriteAnimatedTint;

            // black out the tint shader
            tintShader.additiveTint = portal.fadeColor * additiveTintAnimation.Evaluate(normalizedAnimationTime);
        }
    }

    /// <summary>
    /// Runs the fade-out curves backwards from 1 to 0, so the object reappears along the colour
    /// path it vanished on; the sample again plays once, after 0.1 of normalised time.
    /// </summary>
    IEnumerator teleportFadeIn(PortalScript portal)
    {
        var normalizedAnimationTime = 1.0f;

        var soundTimer = 0.1f;

        var soundPlayed = false;

        while (normalizedAnimationTime > 0.0f)
        {
            // wait for animation to finish
            yield return new WaitForFixedUpdate();

            float scaledDeltaTime = Time.fixedDeltaTime / totalAnimationTime;

            normalizedAnimationTime -= scaledDeltaTime;

            soundTimer -= scaledDeltaTime;

            if (!soundPlayed && soundTimer <= 0.0f)
            {
                portal.playTeleportSample();
                soundPlayed = true;
            }

            var colorEvaluate = blackAnimation.Evaluate(normalizedAnimationTime);
            var spriteAnimatedTint = new Color();
            spriteAnimatedTint.r = fadeReferenceColor.r * colorEvaluate;
            spriteAnimatedTint.g = fadeReferenceColor.g * colorEvaluate;
            spriteAnimatedTint.b = fadeReferenceColor.b * colorEvaluate;
            spriteAnimatedTint.a = alphaAnimation.Evaluate(normalizedAnimationTime);

            spriteRenderer.color = spriteAnimatedTint;

            tintShader.additiveTint = portal.fadeColor * additiveTintAnimation.Evaluate(normalizedAnimationTime);
        }
    }
}
