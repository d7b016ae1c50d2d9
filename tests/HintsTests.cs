// Hints: the hint screen's free hints, then hints for coins (too few open Get More Coins) or, only when an ad is ready, for a video.
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class HintsTests : LevelTest
{
	[Fact]
	public void HintsAreFreeFirstThenCostCoinsOrAVideo()
	{
		// level 4's three solution elements and one more: four hints
		EnterLevel("level4", level => level.solutionElements.GetElementsState().Add(level.solutionElements[0]));
		ElementPlacer placer = Find<ElementPlacer>();
		WantHintScreen screen = Find<WantHintScreen>();

		// free while fewer than two hints were used (WantHintScreen); each hint places the next solution element
		for (int hint = 1; hint <= 2; hint++) {
			Press(Named<Button>("Hint button"));
			Assert.True(Showing(screen));
			Assert.True(screen.wantHintForFreeButton.gameObject.activeSelf);
			Assert.False(screen.wantHintWithGemsButton.gameObject.activeSelf);
			Press(Named<Button>("Hint for free"));
			Frames(2);
			Assert.Equal(hint, placer.GetNumSolutionElements());
			Assert.Equal(hint, Player.Instance.NumberOfHintsUsed());
		}

		// then for coins: too few coins open Get More Coins; no ad ready, no video option
		Press(Named<Button>("Hint button"));
		Assert.False(screen.wantHintForFreeButton.gameObject.activeSelf);
		Assert.True(screen.wantHintWithGemsButton.gameObject.activeSelf);
		Assert.False(screen.wantHintWithVideoAdButton.gameObject.activeSelf);
		Assert.Equal(GameConfig.Instance.gemsRequiredToPlaceHint.ToString(), screen.wantHintWithGemsButton.gemsAmount.text);
		Press(Named<Button>("Hint for coins"));
		Assert.True(Showing(GetMoreCoins.Instance));
		Assert.Equal(2, placer.GetNumSolutionElements());

		// with an ad ready the video is offered too, and a watched video gives the hint
		try {
			Advertisement.SetTestResult(true, ShowResult.Finished);
			Press(Named<Button>("Hint button"));
			Assert.True(screen.wantHintWithVideoAdButton.gameObject.activeSelf);
			Press(Named<Button>("Hint for a video"));
			Frames(2);
			Assert.Equal(3, placer.GetNumSolutionElements());
		}
		finally {
			Advertisement.SetTestResult(false, ShowResult.Failed);
		}

		// a hinted element dragged back to the remove area: the drawer offers the two that the level's four leave, no more
		Drag(placer.GetAllSolutionElements()[0].transform.position, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height - 5f, 0f)));
		Frames(1);
		Assert.Equal("2", Find<ToggleElementDrawerButton>().numberAvailableElementsText.text);
		Assert.Equal(2, Object.FindObjectsOfType<ElementSelectionButton>().Sum(button => button.NumAvailableElements));

		// enough coins buy the hint
		Player.Instance.Reward(PlayerReward.WithGems(15, PlayerReward.Origin.Unknown));
		Press(Named<Button>("Hint button"));
		Press(Named<Button>("Hint for coins"));
		Frames(2);
		Assert.Equal(4, placer.GetNumSolutionElements());
		Assert.Equal(5u, Player.Instance.CurrentAmountGems());
		Assert.Equal(4, Player.Instance.NumberOfHintsUsed());
	}
}
