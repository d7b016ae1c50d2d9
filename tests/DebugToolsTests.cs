// Debug tools: the world map's (switch the player id, reset the solved community levels, play a level by id) and autoplay in a level scene.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DebugToolsTests : LevelTest
{
	[Fact]
	public void SwitchedPlayerGetsSolvedLevelsResetAndPlaysALevelById()
	{
		LoadMapAndRegister();
		// Two fresh players, so the level switched to below is someone else's.
		string creator = NewPlayer(), other = NewPlayer();
		string level = UploadLevel(creator, MultiplayerPortal.PortalType.First);

		// switch to the other player: the button opens the id field, ending the edit switches
		Type(Find<SwitchToPlayerWithID>(), other);
		Assert.Equal(other, Player.Instance.BackendId);

		// the other player solved the level, so it is no longer offered; the reset (sent as the switched player) offers it again
		Server("/Level/AddResult", "playerId", other, "levelId", level, "secondsTook", "5", "numTries", "1", "secondsInPlayMode", "2",
			"numElementsUsed", "1", "numHintsUsed", "0", "maxElementsToUse", "1", "solved", "1");
		System.Func<bool> offered = () => Server("/Level/Random?portalId=2&playerId=" + other).list.Any(l => l["id"].str == level);
		Assert.False(offered());
		Press(Find<PlayerCommunityProgressReset>().GetComponentsInChildren<Button>().First(b => b.name == "Reset Solved Levels"));
		// The reset goes through the backend, so the offer is polled, not checked at once.
		Until(offered);

		Type(Find<PlayLevelWithIDButton>(), level);
		Until(() => Application.loadedLevelName == "CommunityLevelSolveScene");
		Assert.Equal(level, ApplicationManager.Instance.LastSceneTransition.Level.backendIdentifier);
	}

	[Fact]
	public void AutoplayPlaysTheLevelWithEveryHintToTheAltar()
	{
		// the level scene started on its own with its autoplay box ticked: its default level, every hint placed, played
		StartGame(autoPlay: true);
		Load("CampaignLevelScene");
		Level level = Find<LevelManager>().CurrentLevel;
		Assert.Equal(GameController.GameState.Play, State);
		Assert.Equal(level.solutionElements.Length, Find<ElementPlacer>().GetNumSolutionElements());
		ReachAltar();
		Assert.True(Player.Instance.IsCampaignLevelFinished(level));
	}

	// The player taps the tool's button, types into the field it opens and ends the edit
	static void Type(MonoBehaviour tool, string text)
	{
		InputField field = tool.GetComponentsInChildren<InputField>(true).First();
		// The field stays hidden until the tool's button is pressed.
		Assert.False(field.gameObject.activeSelf);
		Press(tool.GetComponent<Button>());
		Assert.True(field.gameObject.activeSelf);
		field.text = text;
		// Assigning text does not raise onEndEdit, so ending the edit is invoked by hand.
		field.onEndEdit.Invoke(text);
		Frames(1);
	}
}
