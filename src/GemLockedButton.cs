/*
 * Turns a Button into a paid one. On the first Update, the listeners already on onClick are moved
 * aside and replaced by a single check. That check spends the required gems from the Player and
 * then invokes the original listeners, or otherwise opens GetMoreCoins with the shortfall.
 * Listeners added to onClick before that first Update end up in the moved event.
 */
using UnityEngine;
using UnityEngine.UI;
using Vexe.Runtime.Types;
using UnityEngine.Advertisements;

[RequireComponent(typeof(Button))]
public class GemLockedButton : BaseBehaviour {
	public PlayerExpense.Origin expenseOrigin;

	[SerializeField,HideInInspector]
	private int numberOfRequiredGems;

	private bool injectedConditionalInvoke = false;
	[Show]
	public int NumberOfRequiredGems {
		get {
			return numberOfRequiredGems;
		}
		set {
			numberOfRequiredGems = value;
			UpdateText(numberOfRequiredGems);
		}
	}
	public Text numberOfRequiredGemsText;
	public string rewardPrefix = string.Empty;

	private Button.ButtonClickedEvent originalOnClickedEvent;

	void Start() {
	}

	void InjectConditionalInvoke() {
		var button = GetComponent<Button>();
		originalOnClickedEvent = button.onClick;
		button.onClick = new Button.ButtonClickedEvent();
		button.onClick.AddListener(ConditinalInvoke);
	}

	void ConditinalInvoke() {
		var expense = new PlayerExpense((uint)numberOfRequiredGems, expenseOrigin);
		if (Singleton<Player>.Instance.CanSpend(expense)) {
			Singleton<Player>.Instance.Spend(expense);
			originalOnClickedEvent.Invoke();
		}
		else {
			// For example, 10 required gems with 3 held opens GetMoreCoins with 7.
			GetMoreCoins.Show((int)(numberOfRequiredGems - Singleton<Player>.Instance.CurrentAmountGems()));
		}
	}

	void UpdateText(int amount) {
		if (numberOfRequiredGemsText != null) {
			numberOfRequiredGemsText.text = rewardPrefix + amount.ToString();
		}
	}
	void Update () {
		if (!injectedConditionalInvoke) {
			InjectConditionalInvoke();
			injectedConditionalInvoke = true;
		}
	}
}
