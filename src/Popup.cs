/*
 * Animator-driven popup that tracks whether it is showing, hiding or idle. Show and Hide set
 * triggers on the Animator, and the animation start and finish callbacks raise UnityEvents
 * according to the current state. Yes and no clicks run their stored action and then hide the
 * popup.
 */
using Vexe.Runtime.Types;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Popup : BaseBehaviour {
	public UnityEngine.Events.UnityEvent OnPopupAnimationCompleted;
	public UnityEngine.Events.UnityEvent OnPopupAnimationStarted;
	public UnityEngine.Events.UnityEvent OnHideAnimationStarted;
	public UnityEngine.Events.UnityEvent OnHideAnimationFinished;
	
	/// <summary>
	/// The defaults are empty delegates, so a click with no action set still hides the popup.
	/// </summary>
	public UnityEngine.Events.UnityAction OnYesButtonClickedAction = delegate {};
	public UnityEngine.Events.UnityAction OnNoButtonClickedAction = delegate {};

	public AudioClip playAudioOnShow;
	public AudioSource sfxPlayer;

	private State currentState;

	private enum State {
		Idle,
		Showing,
		Hiding
	}

	void Awake() {
	}
	
	void Start() {
	}

	[Show]
	public void Show() {
		currentState = State.Showing;
		GetComponent<Animator>().SetTrigger("Show");
		if (playAudioOnShow != null) {
			sfxPlayer.PlayOneShot(playAudioOnShow);
		}
		// Lets other components on this GameObject react to the popup opening without holding a
		// direct reference.
		SendMessage("OnPopupShown", SendMessageOptions.DontRequireReceiver);
	}

	public void Hide() {
		// Reset so that a later click cannot rerun callbacks from the previous Show; callers must
		// assign actions again before each Show.
		OnYesButtonClickedAction = delegate {};
		OnNoButtonClickedAction = delegate {};
		currentState = State.Hiding;
		GetComponent<Animator>().SetTrigger("Hide");
	}

	public void OnYesButtonClicked() {
		if (OnYesButtonClickedAction != null)
			OnYesButtonClickedAction();
		Hide();
	}

	public void OnNoButtonClicked() {
		if (OnNoButtonClickedAction != null)
			OnNoButtonClickedAction();
		Hide();
	}

	void PopupAnimationDidFinsh() {
		if (currentState == State.Showing) {
			currentState = State.Idle;
			if (OnPopupAnimationCompleted != null)
				OnPopupAnimationCompleted.Invoke();
		}
		else if (currentState == State.Hiding) {
			if (OnHideAnimationStarted != null)
				OnHideAnimationStarted.Invoke();
		}
	}

	void PopupAnimationDidStart() {
		if (currentState == State.Hiding) {
			currentState = State.Idle;
			if (OnHideAnimationFinished != null)
				OnHideAnimationFinished.Invoke();
		}
		else if (currentState == State.Showing) {
			if (OnPopupAnimationStarted != null)
				OnPopupAnimationStarted.Invoke();
		}
	}
}
