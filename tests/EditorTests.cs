// The level editor: a template level edited with the portal's palette, saved, loaded, test-played, validated, its coins placed, elements hidden and uploaded; and CommunityTest, the community scenes tests' base.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public abstract class CommunityTest : LevelTest
{
	protected static Level LevelFile(string name)
	{
		// Read from the binary-resources folder itself, not from its levels subfolder.
		return Level.FromPath(Path.Combine(Root, "Assets", "binary-resources", name + ".bytes"));
	}

	protected static int Count(ElementStateList elements, ElementType type)
	{
		return elements.GetElementsState().Count(e => e.GetElementType() == type);
	}

	protected static string Message { get { return Find<MessageOverlay>().messageText.text; } }

	// The player's finger picks a palette (drawer) element where it is to go, and lifts: the element placed
	protected static GameObject PlaceFromPalette(ElementType type, Vector2 world)
	{
		Vector2 screen = Camera.main.WorldToScreenPoint(world);
		EngineHost.SetMouse(screen);
		// The touch begins at the target, with the pointer there too, before the palette button
		// gets its pointer down.
		EngineHost.SetTouches(new Touch { fingerId = 0, position = screen, phase = TouchPhase.Began });
		ElementSelectionButton button = Object.FindObjectsOfType<ElementSelectionButton>().First(b => b.ElementType == type);
		// The palette reacts to pointer down, not to a click, so the event is run straight on the
		// button.
		ExecuteEvents.Execute<IPointerDownHandler>(button.gameObject, new PointerEventData(EventSystem.current), (handler, data) => handler.OnPointerDown((PointerEventData)data));
		Frames(1);
		Touch(world, TouchPhase.Ended);
		// The mouse is set again after the touch ends and the touches are cleared.
		EngineHost.SetMouse(screen);
		// This assumes the new element is appended last to the layout.
		return Find<ElementPlacer>().GetAllLayoutElements().Last();
	}
}

public class EditorTests : CommunityTest
{
	[Fact]
	public void TemplateLevelIsEditedSavedLoadedTestPlayedValidatedAndUploaded()
	{
		// the portal whose mark the player tapped; the editor opened, then a new level from a template
		MultiplayerPortal.CurrentType = MultiplayerPortal.PortalType.Second;
		Load("CommunityLevelCreateScene");
		Until(() => Player.Instance.ExistsInBackend());
		CommunityLevelCreateScene scene = Find<CommunityLevelCreateScene>();
		Press(Named<Button>("New level from template"));
		// A template load brings in a new scene instance, so the wait is for a different object in
		// Create state.
		Until(() => Find<CommunityLevelCreateScene>() != scene && State == GameController.GameState.Create);
		ElementPlacer placer = Find<ElementPlacer>();
		LevelManager levels = Find<LevelManager>();
		Assert.Equal(new[] { ElementType.PlayerBall, ElementType.Altar }, placer.GetAllLayoutElements().Select(e => e.GetComponent<ElementConfiguration>().type));
		string file = levels.CurrentLevel.localPath;
		Assert.Equal(Path.Combine(SaveFolder, "CommunityLevels", "3"), Path.GetDirectoryName(Path.GetFullPath(file)));
		// The palette offers exactly the portal's element types, no more and no fewer.
		Assert.True(Object.FindObjectsOfType<ElementSelectionButton>().Select(b => b.ElementType).ToHashSet().SetEquals(MultiplayerPortal.CurrentPortal.ElementTypes));

		// test plays: a short one is too simple; a long one marks the ball's path and places three coins on it, but the level is too small
		Text validation = Find<LevelValidator>().messageText;
		// About 10 steps, the ball moving 6 right in all: too simple.
		TestPlay(1f);
		Assert.Equal("Your level is too simple!", validation.text);
		Press(Named<Button>("Return to editing"));
		// About 35 steps: 35 × 0.6 = 21 right and 35 × 0.2 = 7 down.
		TestPlay(3.5f);
		Assert.Equal(3, placer.GetAllLayoutElementsOfTypes(new[] { ElementType.Collectable }).Length);
		Assert.Equal("Need at least 5 more elements in the level", validation.text);
		Press(Named<Button>("Return to editing"));
		// Returning to editing removes the three coins, leaving the ball and the altar.
		Assert.Equal(2, placer.GetNumLayoutElements());

		// five pillars from the palette; saved with its picture; a sixth is dropped by loading the saved level
		foreach (Vector2 at in new[] { new Vector2(-2f, 3f), new Vector2(1f, 3f), new Vector2(4f, 3f), new Vector2(-2f, 0f), new Vector2(1f, 0f) })
			Assert.InRange(((Vector2)PlaceFromPalette(ElementType.Pillar2x2, at).transform.position - at).magnitude, 0f, 0.2f); // snapped to the grid
		// the nudge buttons move every element right, then back left
		Transform pillar = placer.GetAllLayoutElements()[2].transform;
		Vector2 placed = pillar.position;
		Press(Named<Button>("Nudge right"));
		Assert.True(pillar.position.x > placed.x);
		Press(Named<Button>("Nudge left"));
		Assert.InRange(((Vector2)pillar.position - placed).magnitude, 0f, 0.01f);
		Press(Named<Button>("Save level"));
		Assert.Equal("Level saved", Message);
		// 7 = ball + altar + 5 pillars.
		Assert.Equal(7, Level.FromPath(file).layoutElements.Length);
		Assert.True(File.Exists(Path.ChangeExtension(file, "png")));
		// Placed after the save, so loading the saved level drops it and the count returns to 7.
		PlaceFromPalette(ElementType.Bumper, new Vector2(4f, 0f));
		Press(Named<Button>("Load level"));
		Press(Find<LevelSelectionGrid>().grid.GetChild(0).GetComponent<Button>());
		Frames(1);
		Assert.Equal(7, placer.GetNumLayoutElements());

		// enough elements now: the validator asks to hide one; a tap hides a pillar (it moves to the solution) and the upload is offered
		TestPlay(3.5f);
		Assert.Equal("Click on an element to hide it!", validation.text);
		// (4, 3) is where the third pillar went.
		Touch(new Vector2(4f, 3f), TouchPhase.Began);
		Touch(new Vector2(4f, 3f), TouchPhase.Ended);
		Frames(1);
		Assert.Equal(1, placer.GetNumSolutionElements());
		Assert.Equal("Upload your level!", validation.text);

		// uploaded: the local file gives way to the live level (hidden pillar as its solution, the coins in), then back to the map
		Press(Named<Button>("Upload level"));
		// The upload deletes the local file; it is polled because the server answers
		// asynchronously.
		Until(() => !File.Exists(file));
		JSONObject mine = Server("/Player/CreatedLevelsInPortal?portalId=3&playerId=" + Player.Instance.BackendId);
		Assert.Equal(levels.CurrentLevel.backendIdentifier, mine.list.Single()["id"].str);
		Level live = Level.FromBinayReader(new BinaryReader(new MemoryStream(ServerRequest("/files/" + mine.list[0]["id"].str + ".bytes").bytes)));
		Assert.Equal(ElementType.Pillar2x2, live.solutionElements[0].GetElementType());
		Assert.Equal(3, Count(live.layoutElements, ElementType.Collectable));
		Assert.Equal(GameController.GameState.Create, State);
		Assert.StartsWith("Thank you for uploading", GenericPopup.Instance.Title);
		Press(GenericPopup.Instance.ConfirmButton);
		Until(() => Application.loadedLevelName == "CampaignScene");
	}

	[Fact]
	public void ARefusedUploadKeepsTheLevelOnTheDevice()
	{
		// a valid level saved, then uploaded by a player the server does not know: refused, the level stays on the device
		MultiplayerPortal.CurrentType = MultiplayerPortal.PortalType.Third;
		Load("CommunityLevelCreateScene");
		Until(() => Player.Instance.ExistsInBackend());
		// Five cannons at x = -3, -0.5, 2, 4.5, 7: the five the validator asks for.
		for (int i = 0; i < 5; i++) PlaceFromPalette(ElementType.Cannon, new Vector2(-3f + 2.5f * i, 1f));
		Press(Named<Button>("Save level"));
		TestPlay(3.5f);
		Touch(new Vector2(-3f, 1f), TouchPhase.Began);
		Touch(new Vector2(-3f, 1f), TouchPhase.Ended);
		Player.Instance.DEBUG_SwitchBackendIdentifier("000000000000000000000000");
		Press(Named<Button>("Upload level"));
		// A refused upload returns the editor to Create.
		Until(() => State == GameController.GameState.Create);
		Assert.StartsWith("We are having trouble connecting", Message);
		Assert.True(File.Exists(Find<LevelManager>().CurrentLevel.localPath));
		Assert.True(Find<LevelManager>().CurrentLevel.IsLocal());
	}

	[Fact]
	public void AStillBallGetsItsCoinsAndAHiddenElementLoadedIsSelectable()
	{
		// a test play where the ball does not move: the three coins are placed all the same
		MultiplayerPortal.CurrentType = MultiplayerPortal.PortalType.Third;
		Load("CommunityLevelCreateScene");
		Until(() => Player.Instance.ExistsInBackend());
		PlaceFromPalette(ElementType.Cannon, new Vector2(1f, 1f));
		// With 0 seconds the loop never runs, so the ball stays at its start.
		TestPlay(0f);
		Assert.Equal(3, Find<ElementPlacer>().GetAllLayoutElementsOfTypes(new[] { ElementType.Collectable }).Length);

		// the cannon hidden, the level saved and loaded again: while editing, a touch selects the hidden cannon
		Touch(new Vector2(1f, 1f), TouchPhase.Began);
		Touch(new Vector2(1f, 1f), TouchPhase.Ended);
		Press(Named<Button>("Return to editing"));
		Press(Named<Button>("Save level"));
		Press(Named<Button>("Load level"));
		Press(Find<LevelSelectionGrid>().grid.GetChild(0).GetComponent<Button>());
		Frames(1);
		Assert.Equal(1, Find<ElementPlacer>().GetNumSolutionElements());
		// Before the touch, no element is selected.
		Assert.False(ElementControlHelper.instance.enabled);
		Touch(new Vector2(1f, 1f), TouchPhase.Began);
		Touch(new Vector2(1f, 1f), TouchPhase.Ended);
		Assert.True(ElementControlHelper.instance.enabled);
	}

	// Play pressed; the physics engine's part: the ball moves for a while, then comes to rest in the altar, whose lift reaches its top
	static void TestPlay(float seconds)
	{
		Press(Named<Button>("Play button"));
		Assert.Equal(GameController.GameState.Play, State);
		Transform ball = Layout(ElementType.PlayerBall).transform;
		// Each 0.1 s step moves the ball by (0.6, -0.2) and waits 6 frames.
		for (float time = 0f; time < seconds; time += 0.1f) {
			ball.position += new Vector3(0.6f, -0.2f, 0f);
			Frames(6);
		}
		GameObject altar = Layout(ElementType.Altar);
		altar.SendMessage("OnTriggerStay2D", ball.GetComponent<Collider2D>());
		altar.GetComponent<AltarConditionScript>().altarJoint.limitState = JointLimitState2D.UpperLimit;
		// Ten more frames after the state change let the validator's message appear.
		Until(() => State == GameController.GameState.PrepareForUpload);
		Frames(10);
	}
}
