/*
 * Portal that, in play mode, enables its PointEffector2D and passes each accepted entering
 * object's PortalEffectScript this portal and its destination portal. Start subscribes to the
 * parent GameController's state events. Play sets the activate trigger on every child animator,
 * while solution and create turn the attractor off and reset them. isMovingObject lets one object
 * through at a time: it is set on entry and cleared by objectExitedPortal or a state reset.
 * playTeleportSample and spawnEffectParticles are public hooks that play the teleport clip and
 * emit the enter burst.
 */
using UnityEngine;

public class PortalScript : MonoBehaviour
{
    public PortalScript destinationPortal;

    public CircleCollider2D teleportTrigger;

    public CircleCollider2D attractionCollider;

    public PointEffector2D portalAttractor;

    public float teleportAttractionDelay = 0.1f;

    public float positionFreezeThreshold = 0.05f;

    [Header("Particle System")]
    public ParticleSystem portalBurstParticles;

    public Color fadeColor = new Color(0.639f, 0, 0, 0);

    public int particlesEnterBurstCount = 100;

    public int particlesExitBurstCount = 20;

    [Header("Audio Clips")]
    public AudioClip teleportClip;

    private GameController gameController;

    private Animator[] portalAnimators;

    private AudioSource audioPlayer;

    private Vector3 portalRotationAtStart;

    private bool isInPlayMode;

    private bool isMovingObject;

    // Use this for initialization
    void Start()
    {
        gameController = GetComponentInParent<GameController>();

        // Collects animators on this object and all its children, so every part of the portal
        // receives the same trigger.
        portalAnimators = GetComponentsInChildren<Animator>();
        audioPlayer = GetComponent<AudioSource>();

        configureInitialProperties();

        gameController.OnPlayStateEntered += onPlayModeStarted;
        gameController.OnSolutionStateEntered += resetForSandboxMode;
        gameController.OnCreateStateEntered += resetForSandboxMode;
    }

    void OnDestroy()
    {
        gameController.OnPlayStateEntered -= onPlayModeStarted;
        gameController.OnSolutionStateEntered -= resetForSandboxMode;
        gameController.OnCreateStateEntered -= resetForSandboxMode;
    }

    private void configureInitialProperties()
    {
        isInPlayMode = false;
        isMovingObject = false;

        // The attractor stays off outside play mode, so nothing is pulled toward the portal then.
        portalAttractor.enabled = false;
    }

    private void resetForSandboxMode()
    {
        isInPlayMode = false;
        isMovingObject = false;
        portalAttractor.enabled = false;

        // reset all the animators
        foreach (Animator an in portalAnimators)
        {
            // Each animator gets the reset trigger so the portal's visuals match the non-play
            // state.
            an.SetTrigger("resetPortal");
        }
    }

    private void onPlayModeStarted()
    {
        isInPlayMode = true;
        portalAttractor.enabled = true;

        foreach (Animator an in portalAnimators)
        {
            an.SetTrigger("activatePortal");
        }
    }

    public void playTeleportSample()
    {
        audioPlayer.PlayOneShot(teleportClip);
    }

    public void spawnEffectParticles()
    {
        portalBurstParticles.Emit(particlesEnterBurstCount);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (!isInPlayMode || isMovingObject)
        {
            return;
        }

        var teleportEffect = collider.GetComponent<PortalEffectScript>();
        // This is read without a null check once a free PortalEffectScript is found, so such
        // objects must also carry ObjectPhysicalPropertiesController.
        var physicalProperties = collider.GetComponent<ObjectPhysicalPropertiesController>();

        if (teleportEffect != null && !teleportEffect.isTravelling && physicalProperties.CanActivatePortal)
        {
            // Both flags are set before EnteredPortal, so the portal and the object are already
            // marked busy when the teleport begins.
            isMovingObject = true;
            physicalProperties.IsPortalActive = true;
            teleportEffect.EnteredPortal(this, destinationPortal);
        }
    }

    /// <summary>
    /// During play this is the only way isMovingObject is cleared; if it is never called, the
    /// portal refuses new objects until the game state changes.
    /// </summary>
    public void objectExitedPortal()
    {
        isMovingObject = false;
    }
}
