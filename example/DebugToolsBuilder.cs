// The host's part: the world map's debug tools (switch player id, reset solved community levels, play a level by id, reload the campaign, force a Facebook sync).
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class DebugToolsBuilder
{
	public static void Build(Transform canvas)
	{
		GameObject tools = UI("Debug Tools", canvas, typeof(DeactivateOnProductionBuild), typeof(CampaignDebugUtils), typeof(PlayerCommunityProgressReset));
		CampaignDebugUtils utils = tools.GetComponent<CampaignDebugUtils>();

		// the buttons that open an input field for an id
		Button switchPlayer = Button("Switch Player", tools.transform);
		switchPlayer.gameObject.AddComponent<SwitchToPlayerWithID>().inputField = UI<InputField>("Player Id", switchPlayer.transform);
		Button playLevel = Button("Play Level With ID", tools.transform);
		playLevel.gameObject.AddComponent<PlayLevelWithIDButton>().inputField = UI<InputField>("Level Id", playLevel.transform);

		Button("Reset Solved Levels", tools.transform, tools.GetComponent<PlayerCommunityProgressReset>().ResetAllSolvedLevels);
		Button("Reload Campaign", tools.transform, utils.ReloadCampaignScene);
		Button("Force FB Sync", tools.transform, utils.ForceFBSync);
	}
}
