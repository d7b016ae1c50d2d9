/*
 * Keeps an AudioSource playing tracks from allMusicToPlay, choosing a new clip each frame the
 * source has stopped.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour {
	public AudioClip[] allMusicToPlay;

	private AudioSource myAudioSource;
	private int currentTrack;

	public bool shuffle = true;

	// Use this for initialization
	void Start () {
		myAudioSource = GetComponent<AudioSource> ();
		currentTrack = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (myAudioSource.isPlaying == false) {
			if (shuffle) {
				// Random.Range with integers excludes the upper bound, so any index can be picked,
				// the track just played included.
				currentTrack = Random.Range(0, allMusicToPlay.Length);
			} else {
				// With 3 clips, track 2 wraps to 0; a first pick here is track 1, because Start
				// sets 0 and the index advances before playing.
				currentTrack = (currentTrack + 1) % allMusicToPlay.Length;
			}
			myAudioSource.clip = allMusicToPlay[currentTrack];
			myAudioSource.Play();
		}
	}
}
