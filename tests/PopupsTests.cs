// Popups and sound: the generic popup's answers, settings with a button sound, the music playlist, the loading screen and the exit popup.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupsTests : GameTest
{
	[Fact]
	public void PopupsAnswerTheMusicMovesOnAndALevelIsEnteredAndLeftBehindTheLoadingScreen()
	{
		LoadMapAndRegister();
		bool yes = false, no = false;
		GenericPopup popup = GenericPopup.Instance;
		popup.Show("Sure?", "Yes", "No", () => yes = true, () => no = true);
		Frames(1);
		Assert.Same(PopupCanvas.Instance.transform, popup.transform.parent);
		Press(popup.CancelButton);
		Assert.True(no && !yes && Showing(popup.popup, "Hide"));
		popup.Show("Done", "OK", null, () => yes = true);
		Assert.False(popup.CancelButton.gameObject.activeSelf);
		Press(popup.ConfirmButton);
		Assert.True(yes);

		Press(Named<Button>("Settings"));
		Assert.True(Showing(SettingsPopup.Instance.popup));
		AudioSource sfx = Named<AudioSource>("SFX Player");
		Assert.True(sfx.isPlaying && sfx.clip.name == "Button Pressed");

		AudioSource music = Find<MusicPlayer>().GetComponent<AudioSource>();
		AudioClip track = music.clip;
		for (int second = 0; second <= track.length; second++) EngineHost.Step(1f);
		Assert.True(music.isPlaying && music.clip != track);

		// into a level and back: the loading screen covers each change and hides once the scene is there; the exit popup leads to the map
		Press(Named<WorldMapSPLevelMark>("level1").markButton);
		Assert.True(Showing(LoadingScreen.Instance));
		Until(() => Application.loadedLevelName == "CampaignLevelScene");
		Until(() => Showing(LoadingScreen.Instance, "Hide")); // at the end of its turn
		Press(Find<ExitLevelButton>().GetComponent<Button>());
		Assert.Equal("Exit to the world map?", GenericPopup.Instance.Title);
		Press(GenericPopup.Instance.ConfirmButton);
		Assert.True(Showing(LoadingScreen.Instance));
		Until(() => Application.loadedLevelName == "CampaignScene");
		Until(() => Showing(LoadingScreen.Instance, "Hide"));
	}
}
