// Solving community levels: another player's random level of the portal solved (result posted, coins for its coins), liked or disliked, the next one paid for; no level left shows the message; a failed download.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SolveCommunityTests : CommunityTest
{
	[Fact]
	public void AnotherPlayersRandomLevelsAreSolvedRatedAndPaidForUntilNoneIsLeft()
	{
		// another player's two levels in the third portal (which the other tests leave empty)
		string other = NewPlayer();
		UploadLevel(other, MultiplayerPortal.PortalType.Third, LevelFile("levels/level2"));
		UploadLevel(other, MultiplayerPortal.PortalType.Third, LevelFile("levels/level4"));
		LoadMapAndRegister();
		Player.Instance.Reward(PlayerReward.WithGems(5, PlayerReward.Origin.Unknown));

		// the portal's panel plays a random level: one of theirs, solved with its two coins picked up
		MultiplayerPortal.CurrentType = MultiplayerPortal.PortalType.Third;
		Press(Find<WorldPanel>().GetComponentsInChildren<Button>().First(b => b.name == "Play Random Level"));
		string first = Solve(other);
		Assert.Equal(7u, Player.Instance.CurrentAmountGems());
		Until(() => Server("/Level/" + first)["timesPlayed"].n == 1);
		Press(Named<Button>("Like"));
		Until(() => Server("/Level/" + first)["likes"].n == 1);

		// the next level costs a coin: the other one, disliked, solved
		Press(Named<Button>("Next level"));
		string second = Solve(other);
		Assert.NotEqual(first, second);
		Assert.Equal(8u, Player.Instance.CurrentAmountGems());
		Press(Named<Button>("Dislike"));
		Until(() => Server("/Level/" + second)["dislikes"].n == 1);
		Assert.Equal(0f, Server("/Level/" + second)["likes"].n);

		// both solved: the next coin finds none left
		Press(Named<Button>("Next level"));
		Until(() => Message == "No levels were found");
		Assert.Equal(7u, Player.Instance.CurrentAmountGems());
		Assert.Equal(second, Find<LevelManager>().CurrentLevel.backendIdentifier);
	}

	[Fact]
	public void AnUnknownLevelIdFailsToDownloadAndTheMapStays()
	{
		LoadMapAndRegister();
		PlayLevelWithIDButton byId = Find<PlayLevelWithIDButton>();
		Press(byId.GetComponent<Button>());
		byId.inputField.onEndEdit.Invoke("000000000000000000000000");
		Until(() => Message.StartsWith("We are having trouble connecting to the server"));
		Frames(30);
		Assert.Equal("CampaignScene", Application.loadedLevelName);
	}

	// The level opened in the solve scene (someone else's, from the player's view), solved: the drawer's elements placed where its
	// solution has them, Play, then the physics engine's part: the ball picks up every coin and reaches the altar. The level's id
	LevelManager solved;

	string Solve(string createdBy)
	{
		Until(() => Application.loadedLevelName == "CommunityLevelSolveScene" && Find<LevelManager>() != solved && Find<LevelManager>().CurrentLevel != null);
		Frames(2);
		solved = Find<LevelManager>();
		Level level = solved.CurrentLevel;
		Assert.Equal(createdBy, level.createdByPlayerId);
		foreach (ElementState element in level.solutionElements.GetElementsState())
			PlaceFromDrawer(element.GetElementType(), element.GetWorldPosition());
		Press(Named<Button>("Play button"));
		Collider2D ball = Layout(ElementType.PlayerBall).GetComponent<Collider2D>();
		foreach (GameObject coin in Find<ElementPlacer>().GetAllLayoutElementsOfTypes(new[] { ElementType.Collectable }))
			coin.SendMessage("OnTriggerEnter2D", ball);
		ReachAltar();
		return level.backendIdentifier;
	}
}
