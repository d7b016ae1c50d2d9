/*
 * A flip button on a SpriteRenderer. When input capture stops, it plays the touch clip, restores
 * the sprite recorded in Start and sends flipButtonPressed to the target given through SetTarget.
 * SetTarget must be called before the first touch ends.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

[RequireComponent(typeof(SpriteRenderer))]
public class FlipHandler : MonoBehaviour
{
	public Sprite clickedSprite;

	[Header("Audio feedback")]
	public AudioSource sfxPlayer;
	public AudioClip buttonTouchedClip;

	private GameObject target;
	private Sprite originalSprite;
	private SpriteRenderer spriteRenderer;

	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		originalSprite = spriteRenderer.sprite;
	}

	public void SetTarget(GameObject target)
	{
		this.target = target;
	}

    void OnInputCaptureStop(TouchCaptureScript.InputCoords inputCoords)
    {
		sfxPlayer.clip = buttonTouchedClip;
		sfxPlayer.Play();

		spriteRenderer.sprite = originalSprite;
		// DontRequireReceiver lets a target without a flipButtonPressed handler ignore the message
		// without an error.
		target.SendMessage("flipButtonPressed", SendMessageOptions.DontRequireReceiver);
    }
}
