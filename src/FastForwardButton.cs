/*
 * Runs a hold-to-fast-forward button. The button appears when the parent GameController enters its
 * play state and hides when it leaves. Pressing it turns fast-forward on, and releasing it, or
 * leaving play state, turns it off. The heldDown flag makes repeated press or release calls do
 * nothing. While the button is held, sound goes from a press clip to a looping clip, and a release
 * clip plays on letup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

[RequireComponent(typeof(ButtonAnimator))]
public class FastForwardButton : MonoBehaviour
{
	public AudioClip buttonPressedClip, buttonLoopClip, buttonReleasedClip;
    public AudioSource sfxPlayer;

    private GameController gameController;
	private bool heldDown;
	private ButtonAnimator animator;

	private Coroutine loopAudioRoutine;


	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<ButtonAnimator>();
		gameController = GetComponentInParent<GameController>();
		// Because exit is subscribed, leaving play state mid-hold also ends fast-forward through
		// DisableFFButton.
		gameController.OnPlayStateEntered += EnableFFButton;
		gameController.OnPlayStateExited += DisableFFButton;

		heldDown = false;
		DisableFFButton();

	}

	private void DisableFFButton()
	{
		animator.Hide();
		if (heldDown)
		{
			heldDown = false;
			stopFastForward();
		}
	}

	private void EnableFFButton()
	{
		animator.Show();
	}

	public void FastForwardWhilePointerDown()
	{
		if (!heldDown)
		{
			heldDown = true;
			gameController.PlayModeSetFastForward(true);
			loopAudioRoutine = StartCoroutine(fastForwardLoopClip());
		}
	}

	public void FastForwardPointerUp()
	{
		if (heldDown)
		{
			heldDown = false;
			stopFastForward();
		}
	}

	IEnumerator fastForwardLoopClip()
	{
		sfxPlayer.clip = buttonPressedClip;
		sfxPlayer.loop = false;
		sfxPlayer.Play();
		// The loop starts slightly before the press clip ends. For example, a 0.5 s clip switches
		// once playback passes 0.48 s, checked every 0.01 s.
		var firstClipLength = buttonPressedClip.length - .02f;

		while (sfxPlayer.isPlaying && sfxPlayer.time <= firstClipLength)
		{
			// If the button is let go during the press clip, the loop never starts and the release
			// clip is left playing.
			if (!heldDown)
				yield break;

			yield return new WaitForSeconds(0.01f);
		}

		sfxPlayer.clip = buttonLoopClip;
		sfxPlayer.loop = true;
		sfxPlayer.Play();
	}

	void stopFastForward()
	{
		gameController.PlayModeSetFastForward(false);
		StopCoroutine(loopAudioRoutine);
		loopAudioRoutine = null;
		playSoundRelease();
	}

	void playSoundRelease()
	{
		sfxPlayer.loop = false;
		sfxPlayer.Stop();
		sfxPlayer.clip = buttonReleasedClip;
		sfxPlayer.Play();

	}
}
