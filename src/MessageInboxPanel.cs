/*
 * An inbox popup that lists the service's messages and passes the selected one to the detail pane.
 * Each reload destroys the existing rows and clones the template entry once per message into the
 * vertical list. Selecting a row's toggle looks up that row's entry component and shows its
 * message in detail. The list reloads when the popup is shown and after the detail pane reports an
 * executed action.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Popup))]
public class MessageInboxPanel : Vexe.Runtime.Types.BaseBehaviour
{
    public MessageService messageService;

    public MessageInboxEntry messageInboxEntryTemplate;
    public MessageInboxDetail messageInboxDetail;
    public VerticalLayoutGroup messagesList;
    public ScrollRect messagesScrollRect;
    public UnityEngine.UI.BetterToggleGroup toggleGroup;
    public RectTransform YouHaveNoMessagesRoot;
    public RectTransform YouHaveMessagesRoot;

    public void ReloadMessages()
    {
        var messages = this.messageService.Messages;
        // With no messages the old rows are not destroyed, only hidden along with the messages
        // root.
        if (messages.Count == 0)
        {
            this.YouHaveNoMessagesRoot.gameObject.SetActive(true);
            this.YouHaveMessagesRoot.gameObject.SetActive(false);
        }
        else
        {
            this.YouHaveNoMessagesRoot.gameObject.SetActive(false);
            this.YouHaveMessagesRoot.gameObject.SetActive(true);
            // Destroy child in entry list.
            messagesList.transform.DestroyChildren();

            foreach (var message in messages)
            {
                this.DisplayMessageInList(message);
            }
        }
    }

    [Vexe.Runtime.Types.Show]
    public void ScrollDown()
    {
        // Normalized position 0 is the bottom of the scroll content and 1 is the top.
        messagesScrollRect.verticalNormalizedPosition = 0;
    }

    [Vexe.Runtime.Types.Show]
    public void ScrollUp()
    {
        messagesScrollRect.verticalNormalizedPosition = 1;
    }

    // Use this for initialization
    void Start()
    {
        // Prevent template from being visible.
        this.messageInboxEntryTemplate.gameObject.GetComponent<RectTransform>().SetParent(null);

        // The selection event carries no argument, so the handler reads the group's currently
        // selected toggle.
        this.toggleGroup.onSelectedToggleChanged.AddListener(this.HandleOnSelectedToggleChanged);
    }

    void OnPopupShown ()
    {
        this.ReloadMessages();
    }

    private void DisplayMessageInList(Message message)
    {
        // Each row is cloned from the detached template, so it starts from the template's state,
        // not from a previous row.
        var entry = Instantiate<MessageInboxEntry>(this.messageInboxEntryTemplate);
        entry.SetMessage(message);
        // Scale is reset to one, and SetParent with false then keeps this local scale inside the
        // list.
        entry.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        entry.gameObject.GetComponent<RectTransform>().SetParent(this.messagesList.GetComponent<RectTransform>(), false);
    }

    private void DisplayMessageInDetail(Message message)
    {
        this.messageInboxDetail.SetMessage(message);
    }

    private void HandleOnSelectedToggleChanged()
    {
        // A null selection, with every toggle off, leaves the detail pane showing the last
        // message.
        if (this.toggleGroup.SelectedToggle != null)
        {
            // Each toggle in the group is expected to sit on a row that carries a
            // MessageInboxEntry.
            var entry = this.toggleGroup.SelectedToggle.GetComponent<MessageInboxEntry>();
            var message = entry.message;
            DisplayMessageInDetail(message);
        }
    }
}
