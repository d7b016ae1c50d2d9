/*
 * Grants a daily reward once the player's saved data has loaded. It compares today's calendar date
 * with the stored last-session date, records the new session, and queues a collectable reward
 * message on the assigned message service when at least one day has passed.
 */
using UnityEngine;
using System.Collections;

public class DailyRewardManager : MonoBehaviour {

    public MessageService messageService;
    

	IEnumerator Start () {
        // Steps the nested coroutine by hand and yields one frame per step, so the date check
        // below runs only after deserialization finishes.
        IEnumerator waitForDeserialization = Singleton<Player>.Instance.WaitForDeserialization();
        while (waitForDeserialization.MoveNext()){
            yield return null;
        }
        System.DateTime? lastSessionDate = Singleton<Player>.Instance.LastSessionDate;
        // With no stored date, the method stops here without recording a session.
        if (!lastSessionDate.HasValue) yield break;

        Singleton<Player>.Instance.UpdateLastSessionDate();

        System.DateTime currentTime = System.DateTime.Now;
        System.TimeSpan ts = currentTime.Date - lastSessionDate.Value.Date;
        Message message = null;
        // Subtracting .Date values counts calendar days, so 23:00 to 01:00 next day gives 1.
        // Consecutive days double the reward: gemsDailyReward 5 gives "CollectReward/10". Longer
        // gaps give the base amount, and same-day sessions give nothing.
        if (ts.Days == 1)
        {
            uint totalReward = Singleton<GameConfig>.Instance.gemsDailyReward* 2;
            message = new Message(string.Empty, "Daily Reward",
                    string.Format("Since you've played yesterday, you get to have {0} coins. Play tomorrow to get {0} coins!", Singleton<GameConfig>.Instance.gemsDailyReward * 2),
                    new MessageAction("CollectReward/" + totalReward, "Collect"), System.DateTime.Now);
        }
        else if (ts.Days > 0)
        {
            uint totalReward = Singleton<GameConfig>.Instance.gemsDailyReward;
            message = new Message(string.Empty, "Daily Reward",
                string.Format("Play tomorrow to get {0} coins!", Singleton<GameConfig>.Instance.gemsDailyReward * 2), 
                new MessageAction("CollectReward/" + totalReward, "Collect"), System.DateTime.Now);
        }
        if (message != null)
        {
            messageService.AddMessage(message);
        }
        
	}
	
}
