/*
 * Holds an object under one gravity-shift totem at a time during play mode, and counts the
 * remaining effect time down in physics steps. GameController state events drive the mode:
 * entering play enables the countdown, and entering the solution or create state stops the
 * coroutine and clears all state. Entering a totem releases the previous totem, and the coroutine
 * starts only if none is already running.
 */
using UnityEngine;
using System.Collections;

public class GravityShiftEffectScript : MonoBehaviour {

	private ObjectPhysicalPropertiesController physicalPropertiesController;

	private bool isInPlayMode;
	private bool isEffectActive;
	private GameController gameController;

	private Coroutine processGravityRoutine;
	private float effectTime;

	void Start(){
		physicalPropertiesController = GetComponent<ObjectPhysicalPropertiesController> ();
		gameController = GetComponentInParent<GameController> ();
		configureInitialProperties ();
		// Needs a GameController in a parent; OnDestroy removes these same handlers.
		gameController.OnPlayStateEntered += enteredPlayMode;
		gameController.OnSolutionStateEntered += resetForSandboxMode;
		gameController.OnCreateStateEntered += resetForSandboxMode;
	}

	void OnDestroy(){
		gameController.OnPlayStateEntered -= enteredPlayMode;
		gameController.OnSolutionStateEntered -= resetForSandboxMode;
		gameController.OnCreateStateEntered -= resetForSandboxMode;
	}

	private void configureInitialProperties(){
		isInPlayMode = false;
		isEffectActive = false;
	}

	private void enteredPlayMode(){
		isInPlayMode = true;
	}

	private void resetForSandboxMode(){
		isInPlayMode = false;
		isEffectActive = false;
		effectTime = 0;

		AssociatedTotem = null;

		physicalPropertiesController.GravityShiftActive = false;

		if (processGravityRoutine != null) {
			StopCoroutine (processGravityRoutine);
			processGravityRoutine = null;
		}
	}

	public void EnteredGravityTotem(GravityShiftTotemScript totem) {
		if (AssociatedTotem != null) {
			AssociatedTotem.DeactivateEffect ();
		}

		// The remaining time is raised to at least the new totem's duration, not added to. With
		// 1.5 s left, a 3 s totem gives 3 s; with 4 s left, it stays at 4 s.
		effectTime = Mathf.Max (effectTime, totem.gravityDuration);

		totem.ActivateEffect (this);
		AssociatedTotem = totem;

		// A coroutine that is already running picks up the new effectTime and AssociatedTotem.
		if (!isEffectActive) {
			processGravityRoutine = StartCoroutine (gravityEffectRoutine ());
		}
	}

	private IEnumerator gravityEffectRoutine(){
		isEffectActive = true;

		physicalPropertiesController.GravityShiftActive = true;

		// The loop ends when time runs out or play mode is left. At a fixedDeltaTime of 0.02, 3 s
		// takes 150 steps.
		while (isInPlayMode && effectTime > 0) {
			yield return new WaitForFixedUpdate ();

			effectTime -= Time.fixedDeltaTime;
		}

		physicalPropertiesController.GravityShiftActive = false;
		AssociatedTotem.DeactivateEffect ();
		AssociatedTotem = null;
		isEffectActive = false;
	}

	public GravityShiftTotemScript AssociatedTotem { 
		get;
		private set;
	}
}
