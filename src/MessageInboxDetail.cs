/*
 * The inbox detail pane switches between a no-selection placeholder and a message view. For a
 * selected message it fills the title, body and action button, and it marks messages read through
 * the message service. A message without an action is marked read as soon as it is shown. A
 * message with an action is marked read only once the button reports the action ran, which also
 * reloads the inbox list.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageInboxDetail : MonoBehaviour
{
    public Text titleText;
    public Text bodyText;
    public RectTransform NoMessageSelectedRoot;
    public RectTransform AnyMessageSelectedRoot;
    public MessageService messageService;
    public MessageInboxPanel inboxPanel;
    public MessageActionButton actionButton; 
    
    private Message currentMessage;

    public void SetMessage (Message message)
    {
        this.currentMessage = message;
        this.NoMessageSelectedRoot.gameObject.SetActive (false);
        this.AnyMessageSelectedRoot.gameObject.SetActive (true);

        titleText.text = message.Title;
        bodyText.text = message.Body;
        this.actionButton.SetAction(message.Action);
        if (message.Action == null)
        {
            MarkAsRead();
        }
    }

    public void OnNoMessageSelected ()
    {
        this.currentMessage = null;
        this.NoMessageSelectedRoot.gameObject.SetActive (true);
        this.AnyMessageSelectedRoot.gameObject.SetActive (false);
    }

    void Start ()
    {
        // Start sets root visibility by whether SetMessage has already run before it.
        this.NoMessageSelectedRoot.gameObject.SetActive ( currentMessage == null );
        this.AnyMessageSelectedRoot.gameObject.SetActive ( currentMessage != null );

        this.actionButton.OnActionExecuted += this.OnActionExecuted;
    }

    void MarkAsRead()
    {
        // Marks whichever message is current at the moment of the call.
        this.messageService.MarkAsRead(this.currentMessage);
    }

    void OnActionExecuted()
    {
        MarkAsRead();
        this.inboxPanel.ReloadMessages();
    }
}
