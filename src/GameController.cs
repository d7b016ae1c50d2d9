/*
 * Runs the game's mode state machine, tracks whether the player's current solution is valid, and
 * controls physics gravity and time scale per mode. Every mode change goes through
 * TransitionToState, which fires the old state's exit event, records it in lastState and then
 * fires the new state's enter event. Start stores the scene's Physics2D gravity in a static field
 * and zeroes it, and only entering Play restores it. Overlap reports feed a list of object
 * instance IDs, and the valid or invalid event is raised after each report. Other components reach
 * the instance through the static Current property set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using Vexe.Runtime;
using Vexe.Runtime.Types;

public class GameController : BaseBehaviour {
	/// <summary>
	/// Undefined is 0, so it is the default value of an unset GameState field, and
	/// TransitionToState refuses to enter it.
	/// </summary>
	public enum GameState{
		Undefined = 0,
		Create,
		Solution,
		Play,
		Reward,
		PrepareForUpload
	}

	/// <summary>
	/// Holds the state left by the last successful transition; until one happens it stays
	/// Undefined, so ReturnToLastState only logs an error.
	/// </summary>
	private GameState lastState;

		public enum GameActivityType
		{
				Playing,
				Creating
		}

		public GameActivityType activityType;

		/// <summary>
		/// Serialized, so the Inspector value replaces this starting state; no enter event fires
		/// for the starting state.
		/// </summary>
		[SerializeField]
		private GameState currentState = GameState.Solution;

		public delegate void GameControllerStateTransition();

		public delegate void SolutionValidityEvent();

		/// <summary>
		/// These per-state events start with an empty delegate, so TransitionToState can invoke
		/// them without a null check even when nothing is subscribed.
		/// </summary>
		public event GameControllerStateTransition OnPlayStateEntered = delegate() {
		};

		public event GameControllerStateTransition OnPlayStateExited = delegate() {
		};

		public event GameControllerStateTransition OnSolutionStateEntered = delegate() {
		};

		public event GameControllerStateTransition OnSolutionStateExited = delegate() {
		};

		public event GameControllerStateTransition OnRewardStateEntered = delegate() {
		};

		public event GameControllerStateTransition OnRewardStateExited = delegate() {
		};

		public event GameControllerStateTransition OnCreateStateEntered = delegate() {
		};

		public event GameControllerStateTransition OnCreateStateExited = delegate() {
		};

		public event GameControllerStateTransition OnPrepareForUploadStateEntered = delegate() {
		};

		public event GameControllerStateTransition OnPrepareForUploadStateExited = delegate() {
		};

		/// <summary>
		/// Unlike the state events, the two validity events start null and are null-checked in
		/// CheckSolutionValidity.
		/// </summary>
		public event SolutionValidityEvent OnInvalidSolutionReached;

		public event SolutionValidityEvent OnValidSolutionReached;

		public SoundPitchConfiguration soundPitchControl;

		public LevelUploader levelUploader;

		// Auxiliary list to watch overlapping objects while
		// on solution state.
		private List<int> invalidElementIds = new List<int>();

		/// <summary>
		/// True exactly when no overlapping instance IDs are recorded; recomputed after each
		/// overlap report.
		/// </summary>
		private bool isCurrentSolutionValid = true;

		public bool IsCurrentSolutionValid {
			get { return isCurrentSolutionValid; }
		}

		private bool isFastForwardEnabled = false;

		public float fastForwardSpeed = 2f;

		/// <summary>
		/// Static, so it is shared by every controller and keeps its value when this instance is
		/// destroyed; Vector2.zero means gravity has not been captured yet.
		/// </summary>
		private static Vector2 worldGravity;

		/// <summary>
		/// Each Awake overwrites it, so the most recently awakened controller wins, and any
		/// destroyed controller clears it.
		/// </summary>
		public static GameController Current {
			get;
			private set;
		}

		private void Awake()
		{
			Current = this;
		}

		private void OnDestroy()
		{
			Current = null;
		}

		public void StartPlay() {
			TransitionToState(GameState.Play);
		}

		public void StartSolution() {
			TransitionToState(GameState.Solution);
		}

		/**
		 * Enables or Disables fast forward. To be used when in play mode.
		 */
		public void PlayModeSetFastForward(bool enableFastForward) {
			isFastForwardEnabled = enableFastForward;

			// With the default fastForwardSpeed of 2, Unity time runs twice as fast; turning it
			// off goes back to 1.
			Time.timeScale = isFastForwardEnabled ? fastForwardSpeed : 1.0f;

			soundPitchControl.SetMusicFastForward (enableFastForward);
			soundPitchControl.SetSFXFastForward (enableFastForward);
		}

		public void ReturnToLastState () {
			// lastState can't equal currentState, because TransitionToState refuses same-state
			// moves.
			TransitionToState (lastState);
		}

		/// <summary>
		/// Fast forward is turned off first so the Reward or Create handlers run at normal speed.
		/// </summary>
		public void AllGoalsWereCleared() {
			PlayModeSetFastForward (false);

			if (activityType == GameActivityType.Playing) {
				TransitionToState (GameState.Reward);
			} else {
				// When creating, Create handlers run before PrepareForUpload is entered, leaving
				// lastState as Create. If already in Create, this call only logs an error and the
				// next line still proceeds.
				TransitionToState (GameState.Create);
				TransitionToState (GameState.PrepareForUpload);
			}
		}

		/*
		 * Utility method to update the current solution validity
		 *  when a object is overlapping
		 */
		public void GameObjectIsOverlapping(GameObject obj) {
			// A repeated report for an ID already listed returns early, so it raises no validity
			// event.
			int instanceId = obj.GetInstanceID();

			if (invalidElementIds.Contains(instanceId))
				return;

			invalidElementIds.Add(instanceId);
			CheckSolutionValidity ();
		}

		/*
		 * Utility method to update the current solution validity
		 *  when a object isn't overlapping
		 */
		public void GameObjectIsNotOverlapping(GameObject obj) {
			// The check runs even when the ID was not listed, so the valid event can fire again
			// while nothing overlaps.
			int instanceID = obj.GetInstanceID();

			if (invalidElementIds.Contains(instanceID))
				invalidElementIds.Remove(instanceID);

			CheckSolutionValidity ();
		}

		/// <summary>
		/// Example: two objects overlap, giving two IDs and an invalid event; when one stops, the
		/// invalid event fires again, and when the second stops, the count reaches 0 and the valid
		/// event fires.
		/// </summary>
		private void CheckSolutionValidity() {
			if (invalidElementIds.Count == 0) {
				isCurrentSolutionValid = true;
				if(OnValidSolutionReached != null)
					OnValidSolutionReached();
			} else {
				isCurrentSolutionValid = false;
				if (OnInvalidSolutionReached != null)
					OnInvalidSolutionReached();
			}
		}

		public GameState GetCurrentState()
		{
			return currentState;
		}

		public enum GameStateTransitionType {
			OnEnter,
			OnExit
		}

		/// <summary>
		/// Routes to the enter or exit helpers, which is why an OnEnter action can run at once
		/// while an OnExit action never does.
		/// </summary>
		public void AddStateAction(GameStateTransitionType transitionType, GameState targetState, GameControllerStateTransition action) {
			if (transitionType == GameStateTransitionType.OnEnter) {
				AddOnEnterStateAction (targetState, action);
			} else {
				AddOnExitStateAction (targetState, action);
			}
		}

		public void RemoveStateAction(GameStateTransitionType transitionType, GameState targetState, GameControllerStateTransition action) {
			if (transitionType == GameStateTransitionType.OnEnter) {
				RemoveOnEnterStateAction (targetState, action);
			} else {
				RemoveOnExitStateAction (targetState, action);
			}
		}

		/// <summary>
		/// Undefined has no case, so such an action is never subscribed.
		/// </summary>
		public void AddOnEnterStateAction(GameState state, GameControllerStateTransition action) {
			switch (state) {
				case GameState.Create:
					OnCreateStateEntered += action;
					break;
				case GameState.Play:
					OnPlayStateEntered += action;
					break;
				case GameState.Solution:
					OnSolutionStateEntered += action;
					break;
				case GameState.Reward:
					OnRewardStateEntered += action;
					break;
				case GameState.PrepareForUpload:
					OnPrepareForUploadStateEntered += action;
					break;
			}

			// An action added while its state is already active is run at once, so late
			// subscribers still see the enter.
			if (currentState == state) {
				action.Invoke ();
			}
		}

		/// <summary>
		/// Removing an action that was never added leaves the event unchanged.
		/// </summary>
		public void RemoveOnEnterStateAction(GameState state, GameControllerStateTransition action) {
			switch (state) {
				case GameState.Create:
					OnCreateStateEntered -= action;
					break;
				case GameState.Play:
					OnPlayStateEntered -= action;
					break;
				case GameState.Solution:
					OnSolutionStateEntered -= action;
					break;
				case GameState.Reward:
					OnRewardStateEntered -= action;
					break;
				case GameState.PrepareForUpload:
					OnPrepareForUploadStateEntered -= action;
					break;
			}
		}

		/// <summary>
		/// Exit actions are only subscribed and run on the next exit from that state.
		/// </summary>
		public void AddOnExitStateAction(GameState state, GameControllerStateTransition action) {
			switch (state) {
				case GameState.Create:
					OnCreateStateExited += action;
					break;
				case GameState.Play:
					OnPlayStateExited += action;
					break;
				case GameState.Solution:
					OnSolutionStateExited += action;
					break;
				case GameState.Reward:
					OnRewardStateExited += action;
					break;
				case GameState.PrepareForUpload:
					OnPrepareForUploadStateExited += action;
					break;
			}
		}

		public void RemoveOnExitStateAction(GameState state, GameControllerStateTransition action) {
			switch (state) {
				case GameState.Create:
					OnCreateStateExited -= action;
					break;
				case GameState.Play:
					OnPlayStateExited -= action;
					break;
				case GameState.Solution:
					OnSolutionStateExited -= action;
					break;
				case GameState.Reward:
					OnRewardStateExited -= action;
					break;
				case GameState.PrepareForUpload:
					OnPrepareForUploadStateExited -= action;
					break;
			}
		}

		public void StartEditingLevel() {
			TransitionToState (GameState.Create);
		}

		public void ReturnToCreateState() {
			TransitionToState (GameState.Create);
		}

		/// <summary>
		/// Checking first avoids the same-state error that TransitionToState would log.
		/// </summary>
		public void EnsureIsInState(GameState state) {
			if (currentState != state) {
				TransitionToState (state);
			}
		}

		private void Start() {
			isCurrentSolutionValid = true;

			// Gravity is captured only on the first Start; a later controller would otherwise read
			// the already zeroed gravity and lose the real value.
			if (worldGravity == Vector2.zero) {
				worldGravity = Physics2D.gravity;
				Physics2D.gravity = Vector2.zero;
			}
			// The upload result is ignored and the controller returns to Create in every case.
			levelUploader.OnLevelUploadFinished += OnLevelUploaded;
		}

		private void OnLevelUploaded(bool success) {
			TransitionToState (GameState.Create);
		}

		[Show]
		private void TransitionToState(GameState newState) {
			// Refused moves log an error and fire no exit or enter events.
			if (currentState == newState) {
				Singleton<AGLog>.Instance.LogError ("Trying to transition to the same state " + newState);
				return;
			}

			if (newState == GameState.Undefined) {
				Singleton<AGLog>.Instance.LogError ("Trying to transition to an undefined state ");
				return;
			}

			// Exit Actions
			switch (currentState) {
			case GameState.Create:
				OnCreateStateExited ();
				break;
			case GameState.Play:
				OnPlayStateExited ();
				break;
			case GameState.Solution:
				OnSolutionStateExited ();
				break;
			case GameState.Reward:
				OnRewardStateExited ();
				break;
			case GameState.PrepareForUpload:
				OnPrepareForUploadStateExited ();
				break;
			}

			// lastState and currentState change between the two event rounds, so exit handlers
			// still see the old state and enter handlers see the new one.
			lastState = currentState;
			currentState = newState;

			// Enter Actions
			switch (currentState) {
			case GameState.Create:
				// Gravity is zeroed after the Create handlers run, so those handlers still see the
				// previous gravity.
				OnCreateStateEntered ();
				// World gravity has to be 0
				Physics2D.gravity = Vector2.zero;
				break;
			case GameState.Play:
				// The gravity is given by the solution
				Physics2D.gravity = worldGravity;
				OnPlayStateEntered ();
				// Fast forward is reset after the Play handlers, so a handler that turns it on is
				// overridden to normal speed.
				isFastForwardEnabled = false;
				Time.timeScale = 1.0f;
				break;
			case GameState.Solution:
				OnSolutionStateEntered ();
				// World gravity has to be 0
				Physics2D.gravity = Vector2.zero;
				break;
			// Reward and PrepareForUpload leave gravity and time scale as they were.
			case GameState.Reward:
				OnRewardStateEntered ();
				break;
			case GameState.PrepareForUpload:
				OnPrepareForUploadStateEntered ();
				break;
			}
		}
}
