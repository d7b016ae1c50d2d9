/*
 * Runs the door effect an object triggers by entering a door totem. The routine toggles the doors
 * through RockButtonScript, counts the longest requested duration down on fixed physics steps
 * while play mode lasts, and toggles them back only if play mode is still on. The GameController's
 * solution and create events stop the routine and clear the linked totem and timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorEffectScript : MonoBehaviour
{
    private bool isInPlayMode;

    private bool isEffectActive;

    private GameController gameController;

    private Coroutine processDoorsRoutine;

    private float effectTime;

    public DoorTotemScript AssociatedTotem { get; private set; }

    // Use this for initialization
    void Start()
    {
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

        AssociatedTotem = null;

        if (processDoorsRoutine != null)
        {
            StopCoroutine(processDoorsRoutine);
            processDoorsRoutine = null;
        }
    }

    public void EnteredDoorTotem(DoorTotemScript totem)
    {
        if (AssociatedTotem != null)
        {
            AssociatedTotem.DeactivateEffect();
        }

        // The larger remaining time wins, so a shorter totem entered mid-effect does not cut the
        // effect short.
        effectTime = Mathf.Max(effectTime, totem.doorsActiveDuration);

        totem.ActivateEffect(this);
        AssociatedTotem = totem;

        // raise the start routine only if this is the first object entering
        if (!isEffectActive)
        {
            processDoorsRoutine = StartCoroutine(startDoorsRoutine());
        }
    }

    IEnumerator startDoorsRoutine()
    {
        isEffectActive = true;

        RockButtonScript.TotemToggleDoors();

        // Each fixed step removes Time.fixedDeltaTime: a 3 s duration at 0.02 s steps lasts about
        // 150 steps.
        while (isInPlayMode && effectTime > 0.0f)
        {
            yield return new WaitForFixedUpdate();

            effectTime -= Time.fixedDeltaTime;
        }

        if (isInPlayMode)
        {
            RockButtonScript.TotemToggleDoors();
        }

        AssociatedTotem.DeactivateEffect();

        AssociatedTotem = null;
        
        isEffectActive = false;
    }
}
