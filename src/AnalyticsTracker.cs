/*
 * Writes one log line per game event through AGLog.sLog: rewards and expenses with their gem count
 * and origin, campaign level finishes and give-ups with identifier, seconds and tries, and each
 * video ad outcome.
 */
using UnityEngine;

// Tracks the game's events; no analytics service is in this build, so each event is logged.
public class AnalyticsTracker : Singleton<AnalyticsTracker> {

	public void OnPlayerRewarded(PlayerReward reward) {
		AGLog.sLog("Analytics: rewarded " + reward.Gems + " gems (" + reward.origin + ")");
	}

	public void OnPlayerSpent(PlayerExpense expense) {
		AGLog.sLog("Analytics: spent " + expense.Gems + " gems (" + expense.origin + ")");
	}

	/// <summary>
	/// secondsTook and numTries are printed as they are; 12.5 seconds and 3 tries log "... in
	/// 12.5s, 3 tries".
	/// </summary>
	public void OnCampaignLevelFinished(LevelSolveAttempt attempt) {
		AGLog.sLog("Analytics: finished campaign level " + attempt.level.campaignIdentifier + " in " + attempt.secondsTook + "s, " + attempt.numTries + " tries");
	}

	public void OnCampaignLevelGiveUp(LevelSolveAttempt attempt) {
		AGLog.sLog("Analytics: gave up campaign level " + attempt.level.campaignIdentifier + " after " + attempt.secondsTook + "s, " + attempt.numTries + " tries");
	}

	public void OnVideoAdRequested() {
		AGLog.sLog("Analytics: video ad requested");
	}

	public void OnVideoAdFinished() {
		AGLog.sLog("Analytics: video ad finished");
	}

	public void OnVideoAdCancelled() {
		AGLog.sLog("Analytics: video ad cancelled");
	}

	public void OnNoVideoAdsAvailable() {
		AGLog.sLog("Analytics: no video ads available");
	}
}
