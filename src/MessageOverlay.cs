/*
 * A message overlay reached through static methods. Start registers the instance in Current and
 * OnDestroy clears it. Every static Show variant writes its text and fires the animator's Show
 * trigger on that instance, so they need a live overlay whose Start has already run.
 */
using UnityEngine;
using UnityEngine.UI;
using Vexe.Runtime.Types;

[RequireComponent (typeof (Animator))]
public class MessageOverlay : BaseBehaviour
{
	/* Public fields */

	public Text messageText;

	/* Private fields */

	private Animator animator;
	static MessageOverlay Current;

	/* Private methods */

	void Start()
	{
		Current = this;
		animator = GetComponent<Animator>();
	}

	void OnDestroy()
	{
		Current = null;
	}

	void _Show(string message)
	{
		// The text is set before the trigger, so the animation reveals the new message.
		messageText.text = message;
		animator.SetTrigger("Show");
	}

	[Show]
	public static void Show(string message)
	{
		Current._Show(message);
	}

	public static void ShowIternetConnectionProblemsMessage()
	{
		Current._Show("We are having trouble connecting to the server, please verify your internet connection");
	}

	public static void ShowNoLevelsWereFoundMessage()
	{
		Current._Show("No levels were found");
	}


}
