// The camera: fitted to the level's bounds, a pinch on the background zooms, the wheel's zoom clamped between the closest view and the playable area, a level screenshot as a PNG.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests : LevelTest
{
	/// <summary>
	/// Input sees each notch only in the frame after it is set, and 30 frames pass before the next
	/// one.
	/// </summary>
	static void Wheel(float scroll, int times)
	{
		for (int i = 0; i < times; i++) {
			EngineHost.SetScrollWheel(scroll);
			Frames(30);
		}
	}

	// A finger at a point of the screen's middle row (its x in the viewport)
	static Touch Finger(int id, float x, TouchPhase phase)
	{
		return new Touch { fingerId = id, position = new Vector2(x * Screen.width, Screen.height / 2f), phase = phase };
	}

	[Fact]
	public void CameraFitsTheLevelZoomsWithinItsLimitsAndTakesPngScreenshots()
	{
		EnterLevel("level1");
		Camera camera = Camera.main;
		CameraZoom zoom = Find<CameraZoom>();
		CameraFitter fitter = Find<CameraFitter>();

		// fitted to the level's saved bounds (20 x 12 around the origin) with the fitter's margins: the height decides
		Assert.Equal((12f + fitter.verticalExpansionOnZoomToFit) / 2f, camera.orthographicSize, 3);
		Assert.Equal(Vector2.zero, (Vector2)camera.transform.position);

		// two fingers on the level's empty background spread to twice their distance: zoomed in by a fifth of the view (the viewport's width)
		float fitted = camera.orthographicSize;
		EngineHost.SetTouches(Finger(0, 0.4f, TouchPhase.Began));
		Frames(1);
		EngineHost.SetTouches(Finger(0, 0.4f, TouchPhase.Stationary), Finger(1, 0.6f, TouchPhase.Began));
		Frames(1);
		// The fingers move from 0.2 to 0.4 of the width apart; the added 0.2 is the fifth the size
		// loses, leaving fitted × 0.8.
		EngineHost.SetTouches(Finger(0, 0.3f, TouchPhase.Moved), Finger(1, 0.7f, TouchPhase.Moved));
		Frames(2);
		EngineHost.SetTouches(Finger(0, 0.3f, TouchPhase.Ended), Finger(1, 0.7f, TouchPhase.Ended));
		Frames(1);
		// With no arguments the touches are cleared, so the fingers are not reported again in
		// later frames.
		EngineHost.SetTouches();
		Assert.Equal(fitted * 0.8f, camera.orthographicSize, 3);

		// the wheel zooms in no closer than the minimum and out no further than the playable area; the slider follows
		EngineHost.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		Wheel(1f, 6);
		Assert.Equal(zoom.minimumOrtographicSize, camera.orthographicSize, 3);
		Wheel(-1f, 25);
		Assert.Equal(fitter.MaximumOrtographicSize, camera.orthographicSize, 3);
		// At the widest view the slider sits at its low end.
		Assert.InRange(Find<ZoomSlider>().GetComponent<Slider>().value, 0f, 0.1f);

		// zoomed in, Play fits the level again
		Wheel(1f, 20);
		// The trampoline is the solution element that must still be active after the screenshot.
		PlaceFromDrawer(ElementType.Trampoline, new Vector2(-6f, -3.5f));
		Press(Named<Button>("Play button"));
		Until(() => Mathf.Abs(camera.orthographicSize - 8f) < 0.01f);

		// a screenshot of the level is a PNG; the camera and the solution come back as they were
		Vector3 position = camera.transform.position;
		byte[] png = Find<CameraLevelScreenshot>().TakeLevelScreenshot(false);
		// The eight bytes that every PNG file starts with.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, png[..8]);
		Assert.Equal(position, camera.transform.position);
		Assert.True(Find<ElementPlacer>().GetAllSolutionElements()[0].activeSelf);
	}
}
