/*
 * One row of the inbox list, holding its message for later lookup and showing its title.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageInboxEntry : MonoBehaviour
{
    public Text TitleText;

    public Message message
    {
        get; private set;
    }

    public void SetMessage(Message message)
    {
        this.message = message;
        TitleText.text = message.Title;
    }
}
