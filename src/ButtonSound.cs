/*
 * Plays a fixed clip on a shared audio source each time the button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;


public class ButtonSound : MonoBehaviour
{
	[Header("Audio feedback")]
    public AudioClip buttonPressedClip;
    public AudioSource sfxPlayer;

	private Button buttonReference;

	// Use this for initialization
	void Start ()
	{
		buttonReference = GetComponent<UnityEngine.UI.Button>();

		buttonReference.onClick.AddListener(() => {
            // Stopping before the clip is swapped ends whatever the shared source was playing.
            sfxPlayer.Stop();
	        sfxPlayer.clip = buttonPressedClip;
	        sfxPlayer.Play();
		});
	}
}
