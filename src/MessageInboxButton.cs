/*
 * Animates the inbox button from the unread count reported by the message service. Any unread
 * message triggers Focus with a notification sound, and none triggers Unfocus. Clicking the button
 * also triggers Unfocus.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button), typeof(Animator))]
public class MessageInboxButton : MonoBehaviour
{
	[Header("Message handling")]
	public MessageService messageService;
	
	[Header("Audio feedback")]
	public AudioClip newNotificationSFX;
	public AudioSource sfxPlayer;
	
	private Animator animator;

	// Use this for initialization
    void Start ()
    {
        animator = GetComponent<Animator>();

        messageService.OnMessagesUpdated.AddListener(HandleOnNewMessagesEvent);

        GetComponent<Button>().onClick.AddListener(Unfocus);
    }
    
    void HandleOnNewMessagesEvent(int numUnreadMessages)
    {
        if (numUnreadMessages > 0)
        {
            Focus();
        }
        else
        {
            Unfocus();
        }
    }
	
	void Focus ()
	{
		// The sound plays on every update that reports unread messages, not only when the count
		// rises.
		sfxPlayer.PlayOneShot(newNotificationSFX);
		animator.SetTrigger("Focus");
	}

    void Unfocus()
    {
        animator.SetTrigger("Unfocus");
    }
}
