// A campaign level: the drawer's elements placed, moved, turned, flipped and removed with touches, overlaps refused, the altar reached and rewarded, Reset and Fast-forward, attempts kept on leaving and restored for coins; and LevelTest, the level scenes tests' base.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public abstract class LevelTest : GameTest
{
	// The level entered as the world map's mark enters it, once the player is known to the backend (and the player's past set)
	protected Level EnterLevel(string name, System.Action<Level> past = null)
	{
		// The map scene is loaded first so the level is entered from the world map, as a tap on
		// its mark would enter it.
		Load("CampaignScene");
		Level level = Level.FromAsset(SceneKit.Asset(Path.Combine(Root, "Assets", "binary-resources", "levels", name + ".bytes")));
		// Set before GoToScene so the level scene receives it as the campaign level of this name.
		level.campaignIdentifier = name;
		// The past runs only after this wait, so any progress it writes belongs to a player the
		// backend already knows.
		Until(() => Player.Instance.ExistsInBackend());
		if (past != null) past(level);
		ApplicationManager.Instance.GoToScene(ApplicationManager.Scene.SolveCampaignLevel, level);
		Until(() => Application.loadedLevelName == "CampaignLevelScene" && Find<LevelManager>().CurrentLevel != null);
		Frames(2);
		return level;
	}

	protected static GameController.GameState State { get { return GameController.Current.GetCurrentState(); } }

	// A finger at a world point, as the device reports it, for one frame
	protected static void Touch(Vector2 world, TouchPhase phase, int finger = 0)
	{
		// The world point goes through the main camera to screen space, where the device reports
		// touches.
		EngineHost.SetTouches(new Touch { fingerId = finger, position = Camera.main.WorldToScreenPoint(world), phase = phase });
		Frames(1);
		// Touches are cleared after Ended so the lifted finger is not reported again on the next
		// frame.
		if (phase == TouchPhase.Ended) EngineHost.SetTouches();
	}

	protected static void Drag(Vector2 from, Vector2 to)
	{
		// Three frames: down at the start, moved to the end, lifted at the end, so the release is
		// at the destination.
		Touch(from, TouchPhase.Began);
		Touch(to, TouchPhase.Moved);
		Touch(to, TouchPhase.Ended);
	}

	// A drawer's element chosen with the pointer (mouse) where the element is to go
	protected static GameObject PlaceFromDrawer(ElementType type, Vector2 world)
	{
		// The pointer must be in place before the button is held, because the element goes where
		// the pointer is.
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(world));
		foreach (ElementSelectionButton button in Object.FindObjectsOfType<ElementSelectionButton>())
			if (button.ElementType == type) Hold(button);
		Frames(1);
		GameObject[] placed = Find<ElementPlacer>().GetAllSolutionElements();
		// This assumes the new element is appended last. With nothing placed, the array is empty
		// and this index throws.
		return placed[placed.Length - 1];
	}

	protected static GameObject Layout(ElementType type)
	{
		foreach (GameObject element in Find<ElementPlacer>().GetAllLayoutElements())
			if (element.GetComponent<ElementConfiguration>().type == type) return element;
		// Null when the layout has no element of that type; ReachAltar uses the result without a
		// check.
		return null;
	}

	// The altar reached by the ball: the physics engine's trigger and the altar's lift at its top
	protected static void ReachAltar()
	{
		GameObject altar = Layout(ElementType.Altar);
		// The trigger message is sent by hand with the ball's collider, as the physics engine
		// would send it.
		altar.SendMessage("OnTriggerStay2D", Layout(ElementType.PlayerBall).GetComponent<Collider2D>());
		Assert.True(altar.GetComponent<AudioSource>().isPlaying); // the lift's sound
		// The joint reaching its upper limit is what marks the lift at its top; the reward state
		// follows it.
		altar.GetComponent<AltarConditionScript>().altarJoint.limitState = JointLimitState2D.UpperLimit;
		Until(() => State == GameController.GameState.Reward);
	}
}

public class CampaignLevelTests : LevelTest
{
	[Fact]
	public void SolutionIsBuiltWithTouchesAndTheAltarRewardsTheLevel()
	{
		Level level = EnterLevel("level1");
		ElementPlacer placer = Find<ElementPlacer>();
		Text available = Find<ToggleElementDrawerButton>().numberAvailableElementsText;
		// Level 1's drawer offers exactly one element, so every later count is 0 or 1.
		Assert.Equal("1", available.text);

		// placed from the drawer; an overlap (the physics engine's trigger) makes Play refuse until it is dragged off
		GameObject trampoline = PlaceFromDrawer(ElementType.Trampoline, new Vector2(0f, -2f));
		Assert.Equal(new Vector2(0f, -2f), (Vector2)trampoline.transform.position);
		Assert.Equal("0", available.text);
		Collider2D ground = placer.GetAllLandscapeElements()[0].GetComponent<Collider2D>();
		// Entering the ground's trigger marks the overlap. Play must leave the state at Solution
		// until the exit message below.
		trampoline.SendMessage("OnTriggerEnter2D", ground);
		Press(Named<Button>("Play button"));
		Assert.Equal(GameController.GameState.Solution, State);

		// touched: selected and dragged off (valid again, the controls on it touch nothing); turned by its rotation grip; flipped by its flip handle
		Drag(new Vector2(0f, -2f), new Vector2(2f, -1f));
		trampoline.SendMessage("OnTriggerExit2D", ground);
		Assert.True(GameController.Current.IsCurrentSolutionValid);
		// Within 0.2 rather than equal, because the drop point snaps to the grid.
		Assert.InRange(((Vector2)trampoline.transform.position - new Vector2(2f, -1f)).magnitude, 0f, 0.2f); // snapped to the grid
		Vector2 at = trampoline.transform.position;
		// The grip sits 2.6 right of the center. Dragging it to 2.6 above is a quarter turn
		// counterclockwise: z = 90, checked to one decimal.
		Touch(at + new Vector2(2.6f, 0f), TouchPhase.Began);
		Touch(at + new Vector2(0f, 2.6f), TouchPhase.Moved);
		Touch(at + new Vector2(0f, 2.6f), TouchPhase.Ended);
		Assert.Equal(90f, trampoline.transform.eulerAngles.z, 1);
		// A tap with no move at (-2, 2) from the center hits the flip handle.
		Touch(at + new Vector2(-2f, 2f), TouchPhase.Began);
		Touch(at + new Vector2(-2f, 2f), TouchPhase.Ended);
		Assert.True(trampoline.GetComponent<ElementConfiguration>().IsElementFlipped);
		// A flip mirrors the element on x only.
		Assert.Equal(-1f, trampoline.transform.localScale.x);

		// dragged to the remove area at the top of the screen: back in the drawer
		Drag(at, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height - 5f, 0f)));
		Frames(3);
		// This uses Unity's overloaded ==, which treats a destroyed object as null. Assert.Null
		// would still see the live C# reference.
		Assert.True(trampoline == null);
		Assert.Equal("1", available.text);
		Toggle drawer = Find<ToggleElementDrawerButton>().GetComponent<Toggle>();
		// Removing the element closes the drawer.
		Assert.False(drawer.isOn);
		Tap(drawer); // the drawer opened again
		Assert.True(drawer.isOn);

		// Play; the coin and the altar reached: the reward, saved progress and coins, the result posted and its score shown
		PlaceFromDrawer(ElementType.Trampoline, new Vector2(-6f, -3.5f));
		Press(Named<Button>("Play button"));
		Assert.Equal(GameController.GameState.Play, State);
		// Pressing Play spends one attempt: the base count minus 1.
		Assert.Equal((GameConfig.Instance.communityLevelBaseNumberOfTries - 1).ToString(), Find<PlayButtonRestriction>().RemainingAttemptsText.text);
		// The coin is collected before the altar, which is why the player then holds exactly 1
		// coin.
		Layout(ElementType.Collectable).SendMessage("OnTriggerEnter2D", Layout(ElementType.PlayerBall).GetComponent<Collider2D>());
		ReachAltar();
		Assert.True(Player.Instance.IsCampaignLevelFinished(level));
		Assert.Equal(1u, Player.Instance.CurrentAmountGems());
		CampaignRewardScreen reward = Find<CampaignRewardScreen>();
		Assert.True(Showing(reward));
		// Both texts fill in only after the backend answers, so they are polled.
		Until(() => reward.resultText.text.StartsWith("Your score"));
		Until(() => reward.friendsTopScoresPanel.scoresText.text.StartsWith("You"));
		JSONObject scores = Server("/Player/FriendsTopScoresForLevel", "playerId", Player.Instance.BackendId, "levelCampaignIdentifier", "level1");
		Assert.Contains(scores.list[0]["score"].n.ToString(), reward.resultText.text);

		// saved: a restart on this device knows the level finished and the coin
		Frames(90);
		Restart();
		Assert.True(Player.Instance.IsCampaignLevelFinished(level));
		Assert.Equal(1u, Player.Instance.CurrentAmountGems());

		// played again without the coin: the reward screen's total is the player's coins
		EnterLevel("level1");
		PlaceFromDrawer(ElementType.Trampoline, new Vector2(-6f, -3.5f));
		Press(Named<Button>("Play button"));
		ReachAltar();
		// No coin is collected this time, so the total stays at the 1 from the first run.
		Assert.Equal("1", Find<CoinRewardAnimatorControllerCoordinator>().totalCoinsText.text);
	}

	[Fact]
	public void NoAttemptsLeftShowsThePopupAndCoinsRestoreThem()
	{
		// The attempts are set to 0 before the level scene starts, so the scene reads 0 from its
		// first frame.
		EnterLevel("level1", level => Player.Instance.UpdateNumberOfTriesInLevel(level, 0));
		Text attempts = Find<PlayButtonRestriction>().RemainingAttemptsText;
		Assert.Equal("0", attempts.text);
		PlaceFromDrawer(ElementType.Trampoline, new Vector2(-6f, -3.5f));

		// Play opens the popup at once; restoring needs coins: too few open Get More Coins
		NoMoreAttemptsPopup popup = Find<NoMoreAttemptsPopup>();
		Press(Named<Button>("Play button"));
		// With no attempts, Play leaves the state at Solution.
		Assert.Equal(GameController.GameState.Solution, State);
		Assert.True(Showing(popup));
		Press(Named<Button>("Restore for coins"));
		// With 0 coins, restoring opens Get More Coins and leaves the attempts at 0.
		Assert.True(Showing(GetMoreCoins.Instance));
		Assert.Equal("0", attempts.text);
		Player.Instance.Reward(PlayerReward.WithGems(10, PlayerReward.Origin.Unknown));
		Press(Named<Button>("Restore for coins"));
		// 10 coins given and 0 left: restoring costs exactly 10.
		Assert.Equal(0u, Player.Instance.CurrentAmountGems());
		Assert.Equal(GameConfig.Instance.communityLevelBaseNumberOfTries.ToString(), attempts.text);
		Press(Named<Button>("Play button"));
		Assert.Equal(GameController.GameState.Play, State);
	}

	[Fact]
	public void ResetBringsTheBallBackAndLeavingUnsolvedKeepsTheAttemptsLeft()
	{
		Level level = EnterLevel("level1");
		PlaceFromDrawer(ElementType.Trampoline, new Vector2(-6f, -3.5f));
		Press(Named<Button>("Play button"));
		Rigidbody2D ball = Layout(ElementType.PlayerBall).GetComponent<Rigidbody2D>();
		Assert.False(ball.isKinematic);
		// The ball is moved away from its start so that Reset has somewhere to bring it back from.
		ball.position = new Vector2(3f, -4f); // where the physics engine took it
		FastForwardButton fastForward = Find<FastForwardButton>();
		Hold(fastForward); // twice the speed while held down; once the pressed sound has ended, the loop sound plays
		Assert.Equal(2f, Time.timeScale);
		// Thirty frames let the pressed sound end, so the loop clip is playing.
		Frames(30);
		Assert.Equal(fastForward.buttonLoopClip, fastForward.sfxPlayer.clip);
		Release(fastForward);
		Assert.Equal(1f, Time.timeScale);
		// Held again so the next check shows that Reset returns the time scale to 1 even with the
		// button still down.
		Hold(fastForward);
		Press(Named<Button>("Reset button"));
		// (-6, 4) is the ball's start. It is kinematic again until the next Play.
		Assert.Equal(new Vector2(-6f, 4f), ball.position);
		Assert.True(ball.isKinematic);
		Assert.Equal(1f, Time.timeScale);

		// the exit popup's yes: back on the map, the attempt spent is remembered
		Press(Named<Button>("Exit level button"));
		Press(GenericPopup.Instance.ConfirmButton);
		Until(() => Application.loadedLevelName == "CampaignScene");
		// Play was pressed once, so one attempt is spent.
		int left = GameConfig.Instance.communityLevelBaseNumberOfTries - 1;
		Assert.Equal(left, Player.Instance.NumberOfTriesLeftInLevel(level));
	}
}
