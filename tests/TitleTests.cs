// The title scene's jobs (level 0), from the host's start.
using System.Linq;
using Dratetix;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact starts the host at level 0 through Run.Start, which wipes PlayerPrefs and seeds Random
/// with 1 by default, so facts share no saved settings. Run's assembly attribute turns off parallel
/// runs, which matters because Player, PlayerPrefs and GooglePlayConnection.state are all static.
/// </summary>
public class TitleTests
{
	[Fact]
	public void LaunchShowsTheLogoThenTheSavedKittyAndLiftsTheMask()
	{
		// The callback runs after PlayerPrefs.DeleteAll and before Host.Start, so selectedKitty 1
		// is already saved when the title reads it; the checks below expect it to appear as
		// Vanilla.
		Run.Start(0, () => PlayerPrefs.SetInt("selectedKitty", 1));
		Run.Do("wait 0.5");
		Assert.True(Run.Shows("image IntroLogoImage: studio logo"));
		Assert.True(Run.Shows("image InitMask: loading mask"));
		Assert.True(Run.Shows("sound off"));
		// Two more seconds makes 2.5 s since start, by which time the logo and mask are gone,
		// music is on and the launch has reached the Play service and billing.
		Run.Do("wait 2");
		Assert.False(Run.Shows("image IntroLogoImage: studio logo"));
		Assert.False(Run.Shows("image InitMask: loading mask"));
		Assert.True(Run.Shows("text NameText: \"Vanilla\""));
		Assert.True(Run.Shows("image UnlockedBadge: unlocked badge"));
		Assert.True(Run.Shows("image AdsRemoveButton: remove ads button"));
		Assert.True(Run.Shows("sound on, playing theme music"));
		// Run.Start set the state to disconnected, so this equality shows that the launch itself
		// connected the service.
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		Assert.True(Run.Printed("[Play service] loading achievements"));
		Assert.True(Run.Printed("[Billing] checking purchases"));
		Run.NoErrors();
	}

	[Fact]
	public void StartButtonFadesOutThenLoadsTheGame()
	{
		Run.Start(0);
		// The tap comes at 3 s, after the intro, and 0.2 s later the white fade mask is up while
		// level 0 is still loaded.
		Run.Do("wait 3", "tap StartButton", "wait 0.2");
		Assert.True(Run.Shows("image StartFadeMask: white mask"));
		Assert.Equal(0, Application.loadedLevel);
		// At 0.6 s after the tap, the fade has given way to level 1, whose scene holds a MainLogic
		// object.
		Run.Do("wait 0.4");
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("MainLogic"));
		Run.NoErrors();
	}

	// The visible on/off image of each settings slider, e.g. "Sound on", in name order.
	static string Sliders()
	{
		// Keeps screen lines that name an on or off slider image, cuts each to the text after the
		// first ": " and sorts the results, so the order follows the label text and not screen
		// order; a line ending "ButtonOn: Sound on" gives "Sound on".
		return string.Join(", ", Host.Screen().Where(l => l.Contains("ButtonOn: ") || l.Contains("ButtonOff: "))
			.Select(l => l.Substring(l.IndexOf(": ") + 2)).OrderBy(l => l));
	}

	/// <summary>
	/// GameObject.Find returns null when no active object has the name, so a missing kitty stops
	/// the test with a NullReferenceException.
	/// </summary>
	static Transform Kitty(string name) { return GameObject.Find(name).transform; }

	// The turn about the up axis from one yaw to another, in -180..180 degrees.
	static float Turn(float from, float to) { return (to - from + 540f) % 360f - 180f; }

	[Fact]
	public void KittyButtonsSlideToTheNextKittyAndIgnoreATapMidSlide()
	{
		Run.Start(0, () => PlayerPrefs.SetInt("selectedKitty", 1));
		// The second tap lands 0.2 s into the first slide and is ignored, so the title ends one
		// kitty on, MrWhite at index 2, and not two.
		Run.Do("wait 3", "tap NextCatButton", "wait 0.2", "tap NextCatButton", "wait 1");
		Assert.True(Run.Shows("text NameText: \"MrWhite\""));
		Assert.True(Run.Shows("text ConditionText: \"Enter your first box\""));
		Assert.True(Run.Shows("image LockIcon: lock icon"));
		Assert.Equal(2, PlayerPrefs.GetInt("selectedKitty"));
		// After a Next slide, KittyRight holds the new skin at the origin and KittyLeft waits at x
		// -8; the Prev slide below swaps the roles and brings KittyLeft to the origin.
		Assert.Equal(Vector3.zero, Kitty("KittyRight").position);
		Assert.Equal("kitty skin MrWhite", Kitty("KittyRight").renderer.material.mainTexture.name);
		Assert.Equal(new Vector3(-8f, 0f, 0f), Kitty("KittyLeft").position);
		Run.Do("tap PrevCatButton", "wait 1");
		Assert.True(Run.Shows("text NameText: \"Vanilla\""));
		Assert.True(Run.Shows("image UnlockedBadge: unlocked badge"));
		Assert.False(Run.Shows("image LockIcon: lock icon"));
		Assert.Equal(1, PlayerPrefs.GetInt("selectedKitty"));
		Assert.Equal("kitty skin Vanilla", Kitty("KittyLeft").renderer.material.mainTexture.name);
		Assert.Equal(Vector3.zero, Kitty("KittyLeft").position);
		Run.NoErrors();
	}

	[Fact]
	public void PrevFromTheFirstKittyWrapsToTheLastAndGingerShowsTheKickstarterBadge()
	{
		Run.Start(0);
		// With no saved selectedKitty, one Prev wraps round to Milton and a second Prev gives
		// Ginger, which is saved as 9.
		Run.Do("wait 3", "tap PrevCatButton", "wait 1");
		Assert.True(Run.Shows("text NameText: \"Milton\""));
		Run.Do("tap PrevCatButton", "wait 1");
		Assert.True(Run.Shows("text NameText: \"Ginger\""));
		Assert.True(Run.Shows("image KickstarterBadge: kickstarter badge"));
		Assert.False(Run.Shows("image LockIcon: lock icon"));
		Assert.Equal(9, PlayerPrefs.GetInt("selectedKitty"));
		Run.NoErrors();
	}

	[Fact]
	public void SettingsPanelFlipsSoundRecordingAndTutorial()
	{
		Run.Start(0);
		Run.Do("wait 3", "tap ToggleSettingsPanelButton", "wait 0.1");
		Assert.True(Run.Shows("image SettingsPanelBG: settings panel"));
		// On fresh settings the sorted labels read Recording on, Sound on, Tutorial off.
		Assert.Equal("Recording on, Sound on, Tutorial off", Sliders());
		// One tap on each slider flips it. The checks below expect muting to set
		// AudioListener.volume to 0 and hasSound to 0, recording off to save 0 and clear
		// EveryplayControl's flag, and tutorial on to set both the slide and the jump flags.
		Run.Do("tap ToggleSoundButton", "tap ToggleRecordingButton", "tap ToggleTutorialButton");
		Assert.Equal("Recording off, Sound off, Tutorial on", Sliders());
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("hasSound"));
		Assert.Equal(0, PlayerPrefs.GetInt("turnOnRecording"));
		Assert.False(PersistentSingleton<EveryplayControl>.Instance.RecordingTurnedOn);
		Assert.True(TutorialFlags.getField(TutorialFlags.TUT_SHOW_SLIDE) && TutorialFlags.getField(TutorialFlags.TUT_SHOW_JUMP));
		Run.Do("tap SettingsPanelOKButton", "wait 0.1");
		Assert.False(Run.Shows("image SettingsPanelBG: settings panel"));
		// OK closes the panel without undoing the flips, so after reopening, a single Sound tap
		// turns only sound back on.
		Run.Do("tap ToggleSettingsPanelButton", "tap ToggleSoundButton");
		Assert.Equal("Recording off, Sound on, Tutorial on", Sliders());
		Assert.True(Run.Shows("sound on, playing theme music"));
		// The same toggle button that opened the panel also closes it.
		Run.Do("tap ToggleSettingsPanelButton");
		Assert.False(Run.Shows("image SettingsPanelBG: settings panel"));
		Run.NoErrors();
	}

	[Fact]
	public void SettingsPanelShowsSavedSettingsAndTutorialOffClearsBothLessons()
	{
		Run.Start(0, () =>
		{
			PlayerPrefs.SetInt("hasSound", 0);
			PlayerPrefs.SetInt("turnOnRecording", 0);
			// The saved flags hold jump and retry-last but not slide, and the slider still reads
			// Tutorial on.
			PlayerPrefs.SetInt("TutorialFlags", TutorialFlags.TUT_SHOW_JUMP | TutorialFlags.TUT_RETRY_LAST);
		});
		Run.Do("wait 3", "tap ToggleSettingsPanelButton");
		Assert.Equal("Recording off, Sound off, Tutorial on", Sliders());
		// With hasSound 0 the theme music still plays, only muted.
		Assert.True(Run.Shows("sound off, playing theme music"));
		Run.Do("tap ToggleTutorialButton");
		// Turning tutorial off clears the lesson flags but keeps TUT_RETRY_LAST, so the saved
		// value is that flag alone.
		Assert.Equal(TutorialFlags.TUT_RETRY_LAST, PlayerPrefs.GetInt("TutorialFlags"));
		Assert.Equal("Recording off, Sound off, Tutorial off", Sliders());
		Run.NoErrors();
	}

	[Fact]
	public void TipsPanelPagesRoundAndCloses()
	{
		Run.Start(0);
		Run.Do("wait 3", "tap ToggleTutPanelButton", "wait 0.1");
		Assert.True(Run.Shows("image Tip1: tip 1"));
		Run.Do("tap NextTipButton");
		Assert.True(Run.Shows("image Tip2: tip 2"));
		// The tips wrap both ways over three pages: from Tip1, two Prev taps go through Tip1 to
		// Tip3, and the Next tap below goes from Tip3 back to Tip1.
		Run.Do("tap PreviousTipButton", "tap PreviousTipButton");
		Assert.True(Run.Shows("image Tip3: tip 3"));
		Assert.False(Run.Shows("image Tip1: tip 1"));
		Run.Do("tap NextTipButton");
		Assert.True(Run.Shows("image Tip1: tip 1"));
		Run.Do("tap TutPanelOKButton", "wait 0.1");
		Assert.False(Run.Shows("image TutPanelBG: tips panel"));
		// Two taps of the toggle open the panel and then close it, so it ends hidden.
		Run.Do("tap ToggleTutPanelButton", "tap ToggleTutPanelButton");
		Assert.False(Run.Shows("image TutPanelBG: tips panel"));
		Run.NoErrors();
	}

	[Fact]
	public void CreditsPageWithButtonsHiddenAtEitherEnd()
	{
		Run.Start(0);
		Run.Do("wait 3", "tap ShowCreditsButton");
		Assert.True(Run.Shows("image CreditsPage1: credits page 1"));
		Assert.False(Run.Shows("image PreviousCreditButton: previous credit button"));
		// The credits do not wrap. Previous is hidden on page 1 and Next on page 3, and each
		// button comes back once the page moves away from that end.
		Run.Do("tap NextCreditButton", "tap NextCreditButton");
		Assert.True(Run.Shows("image CreditsPage3: credits page 3"));
		Assert.False(Run.Shows("image CreditsPage2: credits page 2"));
		Assert.False(Run.Shows("image NextCreditButton: next credit button"));
		Run.Do("tap PreviousCreditButton");
		Assert.True(Run.Shows("image CreditsPage2: credits page 2"));
		Assert.True(Run.Shows("image NextCreditButton: next credit button"));
		Run.Do("tap CloseCreditsButton");
		Assert.False(Run.Shows("image CreditsPanelBG: credits panel"));
		// Reopening after a close starts again at page 1, not at the last page shown.
		Run.Do("tap ShowCreditsButton");
		Assert.True(Run.Shows("image CreditsPage1: credits page 1"));
		Assert.False(Run.Shows("image PreviousCreditButton: previous credit button"));
		Run.NoErrors();
	}

	[Fact]
	public void PlayServiceButtonsSignOutAndInAndOpenItsScreens()
	{
		Run.Start(0, Run.Returning);
		// The leaderboard and achievement taps are seen only as Play service lines in Player.log;
		// the button shows disconnect because the launch connected.
		Run.Do("wait 3", "tap LeaderboardButton", "tap AchievementButton");
		Assert.True(Run.Printed("[Play service] leaderboard leaderboard_kitty_in_the_box: no score yet"));
		Assert.True(Run.Printed("[Play service] achievements:"));
		Assert.True(Run.Shows("image GooglePlayButton: play games disconnect"));
		Run.Do("tap GooglePlayButton");
		Assert.True(Run.Printed("[Play service] signed out"));
		Assert.True(Run.Shows("image GooglePlayButton: play games connect"));
		Assert.Equal(0, PlayerPrefs.GetInt("autoConnectPlayService"));
		// Signing in shows the waiting image until the connection completes, within 0.6 s here,
		// and then saves autoConnectPlayService as 1.
		Run.Do("tap GooglePlayButton");
		Assert.True(Run.Shows("image GooglePlayButton: play games waiting"));
		Run.Do("wait 0.6");
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		Assert.True(Run.Shows("image GooglePlayButton: play games disconnect"));
		Assert.Equal(1, PlayerPrefs.GetInt("autoConnectPlayService"));
		// A later visit connects before the button listens: its first tap finds the service connected.
		Run.Do("tap StartButton", "wait 5", "tap PauseButton", "tap TitleButton", "wait 0.5", "tap GooglePlayButton");
		Assert.True(Run.Shows("image GooglePlayButton: play games disconnect"));
		Run.NoErrors();
	}

	[Fact]
	public void RemoveAdsFailsUnpaidAndOnlyAPaidResultDisablesAds()
	{
		Run.Start(0);
		Run.Do("wait 3", "tap AdsRemoveButton", "wait 0.1");
		// On its own, a tap gets no successful purchase result, so a failure dialog line is logged
		// and hasAds stays 1.
		Assert.True(Run.Printed("[Dialog] Failed to purchase the product!: The purchase was not completed."));
		Assert.Equal(1, PlayerPrefs.GetInt("hasAds"));
		Assert.True(Run.Shows("image AdsRemoveButton: remove ads button"));
		// Only a hand-dispatched purchased event with isSuccess true and the product_remove_ads
		// SKU sets hasAds to 0.
		SA_Singleton<AndroidInAppPurchaseManager>.instance.dispatch("on_product_purchased",
			new BillingResult { isSuccess = true, purchase = new GooglePurchaseTemplate { SKU = "product_remove_ads" } });
		Assert.Equal(0, PlayerPrefs.GetInt("hasAds"));
		Run.NoErrors();
	}

	[Fact]
	public void AdsRemovedEarlierShowsTheLabelWithoutCheckingPurchases()
	{
		Run.Start(0, () => PlayerPrefs.SetInt("hasAds", 0));
		Run.Do("wait 3");
		Assert.True(Run.Shows("image AdsRemovedLabel: ads removed label"));
		Assert.False(Run.Shows("image AdsRemoveButton: remove ads button"));
		// A saved hasAds 0 also means the launch prints no billing check.
		Assert.False(Run.Printed("[Billing] checking purchases"));
		Run.NoErrors();
	}

	[Fact]
	public void KickstarterLinkOpensItsUrl()
	{
		Run.Start(0);
		Run.Do("wait 3", "tap KickstarterLink");
		// The link is checked only through the printed OpenURL line.
		Assert.True(Run.Printed("[OpenURL] https://www.kickstarter.com/"));
		Run.NoErrors();
	}

	[Fact]
	public void TitleKittiesTurnByThemselvesAndBothTurnWhenDragged()
	{
		Run.Start(0);
		Run.Do("wait 3");
		float left = Kitty("KittyLeft").eulerAngles.y, right = Kitty("KittyRight").eulerAngles.y;
		Run.Do("wait 1");
		// Turn keeps a yaw change in the range -180..180 across the 0/360 wrap: from 5 to 355
		// gives (355 - 5 + 540) % 360 - 180 = -10. One idle second turns KittyLeft by about -10
		// degrees, checked to one decimal place.
		Assert.Equal(-10f, Turn(left, Kitty("KittyLeft").eulerAngles.y), 1);
		left = Kitty("KittyLeft").eulerAngles.y;
		right = Kitty("KittyRight").eulerAngles.y;
		// A drag 50 pixels to the right turns both kitties by the same -50.5 degrees, so a single
		// drag drives both.
		Run.Do("down 512 350", "move 562 350", "up");
		Assert.Equal(-50.5f, Turn(left, Kitty("KittyLeft").eulerAngles.y), 1);
		Assert.Equal(-50.5f, Turn(right, Kitty("KittyRight").eulerAngles.y), 1);
		Run.NoErrors();
	}

	[Fact]
	public void AnAchievementDoneOnThePlayServiceUnlocksItsKittyAtLaunch()
	{
		// The achievement is reported before Host.Start, so the launch finds it already done and
		// unlocks MrWhite, saving MrWhite_enabled and Achievements as 1.
		Run.Start(0, () => SA_Singleton<GooglePlayManager>.instance.reportAchievementById("achievement_first_box"));
		Run.Do("wait 2.5");
		Assert.Equal(1, PlayerPrefs.GetInt("MrWhite_enabled"));
		Assert.Equal(1, PlayerPrefs.GetInt("Achievements"));
		Assert.True(Run.Printed("+ image New Game Object: unlocked MrWhite"));
		Run.NoErrors();
	}
}
