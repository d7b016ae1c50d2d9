/*
 * Button for one MessageAction. Clicking runs the action, notifies OnActionExecuted and refreshes
 * the display. The display shows the label and, for CollectReward actions, a +gems badge. It hides
 * the whole button when no action is set or the action can no longer run.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Button))]
public class MessageActionButton : MonoBehaviour {
	public Transform GemsRoot;
	public Text GemsAmountText;
	public Text ButtonText;
	public UnityEngine.Events.UnityAction OnActionExecuted;

	private MessageAction Action;

	void Start () {
	
	}

	void OnEnable() {
		GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnButtonClicked);
	}

	void OnDisable() {
		GetComponent<UnityEngine.UI.Button>().onClick.RemoveListener(OnButtonClicked);
	}

	void OnButtonClicked () {
		Action.Execute();
		if (OnActionExecuted != null)
			OnActionExecuted();
		UpdateUI();
	}

	public void SetAction(MessageAction Action) {
		this.Action = Action;
		UpdateUI();
	}

	void UpdateUI() {
		if (Action == null) {
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		// The final active state is CanBeExecuted. Deactivating also removes the click listener
		// through OnDisable until the button is enabled again.
		gameObject.SetActive(Action.CanBeExecuted());
		if (Action.Type != MessageAction.ActionType.CollectReward) {
			GemsRoot.gameObject.SetActive(false);
		}
		else {
			GemsRoot.gameObject.SetActive(true);
			GemsAmountText.text = "+" + Action.ValueUInt.Value;
		}
		ButtonText.text = Action.Label;
	}
}
