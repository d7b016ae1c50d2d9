/*
 * On Start, runs a cancel step and then a schedule step, so any scheduling comes after earlier
 * notifications are cleared; two static text arrays feed helpers that each return one entry picked
 * at random.
 */
using UnityEngine;

public class LocalNotificationManager : MonoBehaviour {
    static string[] alertActions = { "Hi there!", "Hello!", "Are you still there?", 
        "Come back" };
    static string[] alertBodies = { "Don't forget to come and pickup your daily rewards", 
        "New levels are available for you to play!" };
	

	void Start () {
        CancelAllNotifications();
        ScheduleNotificationForTomorrow();
	}

    void CancelAllNotifications() {
        AGLog.sLogWarning("CancelAllNotifications not implemented");
	}

    void ScheduleNotificationForTomorrow() {
        AGLog.sLogWarning("ScheduleNotificationForTomorrow not implemented");
    }
	
    string RandomAlertAction() {
        // The integer overload of Random.Range excludes its upper bound, so with the four actions
        // the index is 0 to 3 and every entry can be chosen.
        return alertActions[Random.Range(0, alertActions.Length)];
    }
    string RandomAlertBody() {
        return alertBodies[Random.Range(0, alertBodies.Length)];
    }
}
