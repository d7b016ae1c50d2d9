/*
 * Makes its button copy the current level: it clears the campaign identifier, draws a new local
 * identifier and opens that level in the community level editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloneLevelButton : MonoBehaviour
{
	public LevelManager levelManager;
	public Button button;

	void Start ()
	{
		button.onClick.AddListener(HandleOnClick);
	}

	void HandleOnClick ()
	{
		// The portal type is set before the scene change.
		MultiplayerPortal.CurrentType = MultiplayerPortal.PortalType.Internal;
		Level level = levelManager.CurrentLevel;
		level.campaignIdentifier = string.Empty;
		level.GenerateNewLocalIdentifier();
		Singleton<ApplicationManager>.Instance.GoToScene(ApplicationManager.Scene.CreateCommunityLevel, levelManager.CurrentLevel, null);
	}
}
