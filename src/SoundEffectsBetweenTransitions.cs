using UnityEngine;

// Plays a sound effect that keeps playing while the next scene loads
[RequireComponent(typeof(AudioSource))]
public class SoundEffectsBetweenTransitions : MonoBehaviour
{
	public static SoundEffectsBetweenTransitions sharedInstance;

	private AudioSource audioSource;

	void Awake()
	{
		if (sharedInstance != null && sharedInstance != this)
		{
			// the scene was loaded again: keep the one that already survives scene changes
			Destroy(gameObject);
			return;
		}
		sharedInstance = this;
		audioSource = GetComponent<AudioSource>();
		DontDestroyOnLoad(gameObject);
	}

	public void PlaySoundEffect(AudioClip clip)
	{
		audioSource.PlayOneShot(clip);
	}
}
