// The title scene's jobs (level 0), from the host's start.
using Dratetix;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void LaunchShowsTheLogoThenTheSavedKittyAndLiftsTheMask()
	{
		Run.Start(0, () => PlayerPrefs.SetInt("selectedKitty", 1));
		Run.Do("wait 0.5");
		Assert.True(Run.Shows("image IntroLogoImage: studio logo"));
		Assert.True(Run.Shows("image InitMask: loading mask"));
		Assert.True(Run.Shows("sound off"));
		Run.Do("wait 2");
		Assert.False(Run.Shows("image IntroLogoImage: studio logo"));
		Assert.False(Run.Shows("image InitMask: loading mask"));
		Assert.True(Run.Shows("text NameText: \"Vanilla\""));
		Assert.True(Run.Shows("image UnlockedBadge: unlocked badge"));
		Assert.True(Run.Shows("image AdsRemoveButton: remove ads button"));
		Assert.True(Run.Shows("sound on, playing theme music"));
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		Assert.True(Run.Printed("[Play service] loading achievements"));
		Assert.True(Run.Printed("[Billing] checking purchases"));
		Run.NoErrors();
	}

	[Fact]
	public void StartButtonFadesOutThenLoadsTheGame()
	{
		Run.Start(0);
		Run.Do("wait 3", "tap StartButton", "wait 0.2");
		Assert.True(Run.Shows("image StartFadeMask: white mask"));
		Assert.Equal(0, Application.loadedLevel);
		Run.Do("wait 0.4");
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("MainLogic"));
		Run.NoErrors();
	}
}
