using UnityEngine;

// Raises the pitch of the music and of the sound effects while the play mode is fast forwarded
public class SoundPitchConfiguration : MonoBehaviour
{
	public float normalPitch = 1f;
	public float musicFastForwardPitch = 1.25f;
	public float sfxFastForwardPitch = 1.5f;

	public void SetMusicFastForward(bool fastForward)
	{
		MusicPlayer[] musicPlayers = FindObjectsOfType<MusicPlayer>();
		for (int i = 0; i < musicPlayers.Length; i++)
		{
			musicPlayers[i].GetComponent<AudioSource>().pitch = fastForward ? musicFastForwardPitch : normalPitch;
		}
	}

	public void SetSFXFastForward(bool fastForward)
	{
		AudioSource[] audioSources = FindObjectsOfType<AudioSource>();
		for (int i = 0; i < audioSources.Length; i++)
		{
			if (audioSources[i].GetComponent<MusicPlayer>() == null)
			{
				audioSources[i].pitch = fastForward ? sfxFastForwardPitch : normalPitch;
			}
		}
	}
}
