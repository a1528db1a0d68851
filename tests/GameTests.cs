// The game scene's jobs (level 1), from the host's start at the title.
using System.Linq;
using Dratetix;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Looked up on every access instead of kept in a field.
	/// </summary>
	static MainLogic Game { get { return MainLogic.getInstance(); } }

	// From the title, as the player gets there.
	static void Play(System.Action saved = null, int seed = 1)
	{
		// Level 0 is the title scene; saved runs first, and the seed defaults to 1. The last
		// second covers the load, which Application.LoadLevel defers to the next frame.
		Run.Start(0, saved, seed);
		Run.Do("wait 3", "tap StartButton", "wait 1");
	}

	/// <summary>
	/// Position along the course, measured from its origin in units of Direction; points behind the
	/// origin give negative values.
	/// </summary>
	static float Along(Course course, Vector3 position) { return Vector3.Dot(position - course.Origin, course.Direction); }

	// How far the kitty goes from this speed if it slides now, or jumps now, in the stand-in's
	// physics (drag, gravity, fixed step).
	static float Reach(NeoKitty kitty, bool jump)
	{
		// Only the magnitude of the velocity is used, so the whole speed counts as along the
		// course whatever the kitty's heading.
		float drag = kitty.rigidbody.drag, v = kitty.rigidbody.velocity.magnitude, x = 0f;
		// A jump splits the speed linearly: with v 10 and jumpRatio 0.5, forward and up both start
		// at 5, and with no drag the loop ends after 50 steps at a reach of 5.0.
		float forward = jump ? v * (1f - kitty.jumpRatio) : v, up = jump ? v * kitty.jumpRatio : 0f, y = 0f;
		do
		{
			// Each step uses the 0.02 s of Time.fixedDeltaTime and applies gravity, then linear
			// drag to both parts, then moves by the new speeds.
			up -= 9.81f * 0.02f;
			forward *= 1f - drag * 0.02f;
			up *= 1f - drag * 0.02f;
			x += forward * 0.02f;
			y += up * 0.02f;
		} while (jump ? y > 0f : forward > kitty.stopThreshold);
		return x;
	}

	// A player's touches for the next course: hold to run, then let go to slide into a slide box,
	// or swipe up to jump into a jump box, judging where the kitty would stop or land.
	static void PlayCourse()
	{
		// Waits at most 600 × 0.05 = 30 s until the kitty can be steered and is idle.
		for (int i = 0; i < 600 && !(Game.CanControlKitty && Game.Kitty.IsIdle); i++) Run.Do("wait 0.05");
		Course course = Game.NextCourse;
		NeoKitty kitty = Game.Kitty;
		// Only jump boxes are played as jumps; every other box type is played as a slide.
		bool jump = course.Box.Description.type == BoxDesc.BoxType.Jump;
		// A slide aims 2 units beyond the box's position, while a jump aims to land right on it.
		float target = Along(course, course.Box.transform.position) + (jump ? 0f : 2f);
		Run.Do("down 500 300");
		// Every 0.016 s the stop or landing point is predicted again from the current speed; the
		// press ends once that point reaches the target, the kitty leaves Running, or a tutorial
		// pause starts.
		while (kitty.state == NeoKitty.State.Running && !Game.GamePausedForTutorial
			&& Along(course, kitty.transform.position) + Reach(kitty, jump) < target)
			Run.Do("wait 0.016");
		// Moving from y 300 to 400 is upward, since input y grows up while GUI y grows down; for a
		// slide, wait 0 keeps the call to two commands.
		Run.Do(jump ? "move 500 400" : "wait 0", "up");
		// Waits at most 30 s for the next course to change or the game to end, tapping ScoreBG
		// whenever a tutorial pause holds the game.
		for (int i = 0; i < 600 && course == Game.NextCourse && !Game.GameOver; i++)
			Run.Do(Game.GamePausedForTutorial ? "tap ScoreBG" : "wait 0.05");
	}

	[Fact]
	public void StartingAGameAssemblesCoursesAndDropsTheKittyOnTheFirstCake()
	{
		Play(Run.Returning);
		// After 12 s the kitty stands on the first course near x 0 and height 0, and exactly
		// minCourseCount courses are active.
		Run.Do("wait 12");
		Course first = Game.NextCourse;
		Assert.Equal(GameState.Running, Game.state);
		Assert.Equal(NeoKitty.State.Standing, Game.Kitty.state);
		Assert.True(Game.CanControlKitty);
		Assert.Equal(0f, Game.Kitty.transform.position.x, 2);
		Assert.Equal(0f, Game.Kitty.transform.position.y, 1);
		Assert.NotEqual(SuperBox.State.Falling, first.Box.state);
		Assert.Equal(Fruit.State.Standing, first.Fruit.state);
		Assert.Equal(Game.config.minCourseCount, Player.Objects().Select(o => o.GetComponent<Course>()).Count(c => c != null && c.IsActive));
		// The camera pivot sits one and a half course lengths along the first course from its
		// origin.
		Assert.Equal(first.Origin + first.Length * 1.5f * first.Direction, Game.mainCamera.pivotTr.position);
		Assert.True(Run.Shows("sound on, playing game music"));
		Assert.True(Everyplay.IsRecording());
		Run.NoErrors();
	}

	[Fact]
	public void TitleButtonGoesBackToTheTitleWhichSkipsTheLogo()
	{
		Play(Run.Returning);
		// The scene is level 0 again, timeScale is back at 1 although the pause set it to 0, and
		// the logo is not shown a second time.
		Run.Do("wait 5", "tap PauseButton", "tap TitleButton", "wait 0.1");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Run.Shows("image IntroLogoImage: studio logo"));
		Assert.True(Run.Shows("text NameText: \"Choco\""));
		Assert.False(Everyplay.IsRecording());
		Run.Do("wait 0.5");
		Assert.True(Run.Shows("sound on, playing theme music"));
		Run.NoErrors();
	}

	[Fact]
	public void PlayingClearsCoursesInARowAndScoresThem()
	{
		// Seed 7 starts with a slide box, as OnlyTheBoxTheKittySlidesIntoGoesWithIt asserts.
		Play(Run.Returning, 7);
		Course first = Game.NextCourse;
		SuperBox box = first.Box;
		Vector3 camera = Game.mainCamera.pivotTr.position;
		PlayCourse();
		Assert.Equal(1, Game.sessionStat.course);
		Assert.True(box == null);
		// After one course the kitty stands at the first course's end point in x and z to one
		// decimal place, and the camera has moved on.
		Assert.Equal(first.EndPoint.x, Game.Kitty.transform.position.x, 1);
		Assert.Equal(first.EndPoint.z, Game.Kitty.transform.position.z, 1);
		Assert.NotEqual(camera, Game.mainCamera.pivotTr.position);
		PlayCourse();
		PlayCourse();
		Assert.Equal(3, Game.sessionStat.course);
		Assert.True(Game.sessionStat.score >= 30f);
		Run.Do("wait 1");
		Assert.True(Run.Shows("text ScoreText: \"" + Game.sessionStat.score + "\""));
		Run.NoErrors();
	}

	[Fact]
	public void ATumbleWhileSlidingCountsForwardStepsAlongTheCourse()
	{
		Play(Run.Returning, 8);
		Run.Do("wait 12", "down 500 300", "wait 0.5", "up");
		NeoKitty kitty = Game.Kitty;
		Assert.Equal(NeoKitty.State.Sliding, kitty.state);
		// The stand-in has no rotation dynamics: the test turns the kitty as a forward roll would.
		Vector3 axis = Vector3.Cross(Vector3.up, Game.NextCourse.Direction);
		// The spin and the 40-degree turn both point forward about the horizontal axis across the
		// course, and one 0.05 s wait must count 40 forward steps and none backward.
		kitty.rigidbody.angularVelocity = axis * 5f;
		kitty.transform.rotation = Quaternion.Euler(axis * 40f) * kitty.transform.rotation;
		Run.Do("wait 0.05");
		System.Console.Error.WriteLine("DBG " + Game.NextCourse.DirectionIdx + " " + Game.roundStat.rotateFwdStepCount + " " + Game.roundStat.rotateBakStepCount + " " + kitty.state);
		Assert.Equal(40, Game.roundStat.rotateFwdStepCount);
		Assert.Equal(0, Game.roundStat.rotateBakStepCount);
		Run.NoErrors();
	}

	[Fact]
	public void OnlyTheBoxTheKittySlidesIntoGoesWithIt()
	{
		Play(Run.Returning, 7);
		Assert.Equal(BoxDesc.BoxType.Slide, Game.NextCourse.Box.Description.type);
		PlayCourse();
		// Once the kitty has slid into the first box, every other active box must be in some state
		// other than Sliding.
		SuperBox[] others = Player.Objects().Select(o => o.GetComponent<SuperBox>()).Where(b => b != null && b.IsActive).ToArray();
		Assert.NotEmpty(others);
		Assert.DoesNotContain(others, b => b.state == SuperBox.State.Sliding);
		Run.NoErrors();
	}

	[Fact]
	public void EachFruitInARowRaisesTheComboAndAMissedOneEndsIt()
	{
		Play(Run.Returning, 6);
		// At most 12 courses are played until combo reaches 2, then more until it falls back to 0,
		// while maxCombo keeps the peak.
		for (int i = 0; i < 12 && !Game.GameOver && Game.sessionStat.combo < 2; i++) PlayCourse();
		Assert.Equal(2, Game.sessionStat.combo);
		Assert.True(Run.Shows("text ComboCount: \"2\""));
		Assert.True(Run.Shows("image ComboFactor: score x1"));
		for (int i = 0; i < 12 && !Game.GameOver && Game.sessionStat.combo > 0; i++) PlayCourse();
		Assert.Equal(0, Game.sessionStat.combo);
		Assert.True(Game.sessionStat.maxCombo >= 2);
		Assert.False(Run.Shows("text ComboCount: \"2\""));
	}

	[Fact]
	public void MissingTheBoxEndsTheGameAndKeepsTheHighscore()
	{
		Play(Run.Returning);
		PlayCourse();
		float score = Game.sessionStat.score;
		// After one course a 0.3 s hold falls short of the next box, and six seconds let the
		// game-over screen appear.
		Run.Do("wait 3", "down 500 300", "wait 0.3", "up", "wait 6");
		Assert.Equal(GameState.GameOver, Game.state);
		Assert.Equal(NeoKitty.State.Dead, Game.Kitty.state);
		Assert.Equal(score, PlayerPrefs.GetFloat("Highscore"));
		Assert.True(Run.Shows("text HighscoreText: \"" + score + "\""));
		Assert.True(Run.Shows("image NewHighscoreBadge: new highscore badge"));
		Assert.True(Run.Shows("image RestartButton: restart button"));
		Assert.False(Run.Shows("image ResumeButton: resume button"));
		Assert.True(Run.Printed("[Play service] score " + score + " sent to leaderboard_kitty_in_the_box"));
		// With nothing saved before, this game over is counted as the first.
		Assert.Equal(1, PlayerPrefs.GetInt("failCount"));
		Assert.True(TutorialFlags.getField(TutorialFlags.TUT_RETRY_LAST));
		Run.NoErrors();
	}

	[Fact]
	public void SlidingOffTheCourseEndsTheGameWithoutANewHighscore()
	{
		// The saved step stores a highscore of 500, which the game over below must leave unchanged
		// and without the new-highscore badge.
		Play(() => { Run.Returning(); PlayerPrefs.SetFloat("Highscore", 500f); });
		// A 3 s hold overshoots the course, so the kitty ends below gameOverAltitude.
		Run.Do("wait 5", "down 500 300", "wait 3", "up", "wait 4");
		Assert.Equal(GameState.GameOver, Game.state);
		Assert.True(Game.Kitty.transform.position.y < Game.config.gameOverAltitude);
		Assert.True(Run.Shows("text HighscoreText: \"500\""));
		Assert.False(Run.Shows("image NewHighscoreBadge: new highscore badge"));
		Assert.Equal(500f, PlayerPrefs.GetFloat("Highscore"));
		Run.NoErrors();
	}

	[Fact]
	public void RestartStartsANewGameReplayingTheLastBox()
	{
		Play(Run.Returning);
		Run.Do("wait 3", "down 500 300", "wait 0.3", "up", "wait 6");
		// The retry box and length are read before Restart, so the new game can be checked to
		// replay them.
		int lastBox = PlayerPrefs.GetInt("retryBoxIdx"), lastLength = PlayerPrefs.GetInt("retryLength");
		Run.Do("tap RestartButton");
		Assert.Equal(GameState.Inactive, Game.state);
		Assert.False(Run.Shows("image RestartButton: restart button"));
		Run.Do("wait 6");
		Assert.Equal(GameState.Running, Game.state);
		Assert.Equal(0f, Game.sessionStat.score);
		Assert.Equal(lastBox, Game.NextCourse.Box.Description.index);
		Assert.Equal(lastLength, Game.NextCourse.Length);
		Assert.Equal(NeoKitty.State.Standing, Game.Kitty.state);
		Run.NoErrors();
	}

	[Fact]
	public void PauseStopsTimeAndRecordingUntilResume()
	{
		Play(Run.Returning);
		Run.Do("wait 5", "tap PauseButton");
		Assert.Equal(GameState.Paused, Game.state);
		// Pause sets timeScale to 0 and pauses the recording, and Resume restores both.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Everyplay.IsPaused());
		Assert.True(Run.Shows("image ResumeButton: resume button"));
		Assert.False(Run.Shows("image RestartButton: restart button"));
		Run.Do("tap ResumeButton");
		Assert.Equal(GameState.Running, Game.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Everyplay.IsPaused());
		Assert.True(Run.Shows("sprite PauseButton"));
		Run.NoErrors();
	}

	[Fact]
	public void TheFirstGameTeachesRunningSlidingAndJumping()
	{
		Play();
		Run.Do("wait 5");
		Assert.Equal(GameState.PausedForTutorial, Game.state);
		Assert.True(Run.Shows("image TutorialImage: tutorial run: tap"));
		Assert.True(Run.Shows("sprite Paw"));
		// A 1.5 s hold switches the run tutorial to the slide tutorial.
		Run.Do("down 500 300", "wait 1.5");
		Assert.True(Run.Shows("image TutorialImage: tutorial slide: hold, then release"));
		Run.Do("up", "wait 5");
		Assert.True(Run.Shows("image GoalImage: goal of a round: get into the box"));
		Assert.Equal(GameState.PausedForTutorial, Game.state);
		// Tapping ScoreBG ends the tutorial pause, with the slide tutorial marked done and the
		// jump one still pending.
		Run.Do("tap ScoreBG");
		Assert.Equal(GameState.Running, Game.state);
		Assert.False(TutorialFlags.getField(TutorialFlags.TUT_SHOW_SLIDE));
		Assert.True(TutorialFlags.getField(TutorialFlags.TUT_SHOW_JUMP));
		// At most 12 courses are played until the jump flag clears.
		for (int i = 0; i < 12 && !Game.GameOver && TutorialFlags.getField(TutorialFlags.TUT_SHOW_JUMP); i++) PlayCourse();
		Assert.True(Run.Printed("+ image TutorialImage: tutorial jump: swipe up"));
		Assert.True(Run.Printed("+ image GoalImage: goal of the game: go as far as you can"));
		Assert.False(TutorialFlags.getField(TutorialFlags.TUT_SHOW_JUMP));
		Assert.False(Run.Find<TutorialPlayer>("TutorialPlayer").enabled);
	}

	[Fact]
	public void TheIntroLevelsIntroduceEachBoxThenEndTheIntro()
	{
		// Only the intro flag is saved, so the game starts in the intro levels, played here for at
		// most 20 courses before the mid phase.
		Play(() => PlayerPrefs.SetInt("TutorialFlags", TutorialFlags.TUT_SHOW_INTRO));
		PlayCourse();
		Assert.True(Game.InIntro);
		for (int i = 0; i < 20 && Game.InIntro && !Game.GameOver; i++) PlayCourse();
		Assert.False(Game.InIntro);
		Assert.True(Game.InMidPhase);
		Assert.False(TutorialFlags.getField(TutorialFlags.TUT_SHOW_INTRO));
		Assert.True(Run.Printed("+ text IntroLevelUpText: \"Level up: jump box\""));
		Assert.Equal("Intro complete!", Run.Find<IntroLevelUpPrompt>("IntroLevelUpPrompt").promptText.guiText.text);
	}

	[Fact]
	public void TheFirstBoxUnlocksMrWhiteAndTellsThePlayService()
	{
		Play(Run.Returning);
		// At most six courses are played until the first-box achievement is printed.
		for (int i = 0; i < 6 && !Game.GameOver && !Run.Printed("achievement_first_box unlocked"); i++) PlayCourse();
		Assert.True(Run.Printed("[Play service] achievement achievement_first_box unlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("MrWhite_enabled"));
		Assert.True(Run.Shows("image New Game Object: new kitty label"));
		Run.Do("wait 2", "tap PauseButton", "tap ResumeButton");
		Assert.Equal(GameState.Running, Game.state);
	}

	[Fact]
	public void AnUnlockInALaterGameStillRevealsItsDependant()
	{
		Play(Run.Returning);
		// The first game is left for the title and a second one started, so the unlock happens in
		// a later game whose game over must still set BoxMaster_activated.
		Run.Do("wait 5", "tap PauseButton", "tap TitleButton", "wait 1", "tap StartButton", "wait 1");
		for (int i = 0; i < 6 && !Game.GameOver && !Run.Printed("achievement_first_box unlocked"); i++) PlayCourse();
		Run.Do("wait 3", "down 500 300", "wait 0.3", "up", "wait 6");
		Assert.Equal(1, PlayerPrefs.GetInt("FirstBox_unlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("BoxMaster_activated"));
	}

	[Fact]
	public void EveryFifthGameOverShowsAnAdOnTheNextTap()
	{
		// With failCount 4 saved, this game over is the fifth.
		Play(() => { Run.Returning(); PlayerPrefs.SetInt("failCount", 4); });
		Run.Do("wait 5", "down 500 300", "wait 0.3", "up", "wait 6");
		Assert.True(Game.ShouldShowAds);
		// Loads are counted before the tap so that exactly one new interstitial load can be
		// checked after the ad shows.
		int loads = Player.log.FindAll(l => l.StartsWith("[Ads] loading interstitial")).Count;
		Run.Do("tap RestartButton", "wait 0.1");
		Assert.True(Run.Printed("[Ads] interstitial shown"));
		Assert.Equal(loads + 1, Player.log.FindAll(l => l.StartsWith("[Ads] loading interstitial")).Count);
		Assert.False(Game.ShouldShowAds);
		// The first tap shows the ad and leaves the game over; only the second tap restarts.
		Assert.Equal(GameState.GameOver, Game.state);
		Run.Do("tap RestartButton", "wait 0.5");
		Assert.Equal(GameState.Running, Game.state);
		Run.NoErrors();
	}

	[Fact]
	public void EachGameIsRecordedAndItsVideoCanBePlayed()
	{
		Play(Run.Returning);
		Run.Do("wait 5");
		Assert.True(Everyplay.IsRecording());
		Assert.True(Game.recordBtn.activeSelf);
		Run.Do("tap PauseButton", "tap PlayVideoButton");
		Assert.True(Run.Printed("[Everyplay] playing recording"));
		Run.Do("tap EveryplayButton");
		Assert.True(Run.Printed("[Everyplay] Everyplay screen shown"));
		// ShareButton flips turnOnRecording, to 0 here and from 0 to 1 in the test with recording
		// off.
		Run.Do("tap ShareButton");
		Assert.Equal(0, PlayerPrefs.GetInt("turnOnRecording"));
		Run.NoErrors();
	}

	[Fact]
	public void AdsRemovedShowNoAdAfterTheFifthGameOver()
	{
		// hasAds 0 keeps ShouldShowAds false even on the fifth game over, so one Restart tap
		// starts the next game.
		Play(() => { Run.Returning(); PlayerPrefs.SetInt("failCount", 4); PlayerPrefs.SetInt("hasAds", 0); });
		Run.Do("wait 5", "down 500 300", "wait 0.3", "up", "wait 6");
		Assert.False(Game.ShouldShowAds);
		Run.Do("tap RestartButton", "wait 0.5");
		Assert.False(Run.Printed("[Ads] interstitial shown"));
		Assert.Equal(GameState.Running, Game.state);
		Run.NoErrors();
	}

	[Fact]
	public void WithRecordingTurnedOffNothingIsRecordedAndTheRecordButtonsHide()
	{
		Play(() => { Run.Returning(); PlayerPrefs.SetInt("turnOnRecording", 0); });
		Run.Do("wait 5", "tap PauseButton");
		Assert.False(Everyplay.IsRecording());
		Assert.False(Run.Shows("image PlayVideoButton: play video button"));
		Run.Do("tap ShareButton");
		Assert.Equal(1, PlayerPrefs.GetInt("turnOnRecording"));
		Run.NoErrors();
	}

	[Fact]
	public void AnIdleKittyFallsWhenItsCakesAgeAndTheCourseGoesBackToItsCache()
	{
		Play(Run.Returning);
		Course first = Game.NextCourse;
		// Forty idle seconds end the game with a fall, and the first course is replaced while the
		// active count stays at minCourseCount.
		Run.Do("wait 40");
		Assert.Equal(GameState.GameOver, Game.state);
		Assert.True(Game.Kitty.transform.position.y < Game.config.gameOverAltitude);
		Assert.NotSame(first, Game.NextCourse);
		Assert.Equal(Game.config.minCourseCount, Player.Objects().Select(o => o.GetComponent<Course>()).Count(c => c != null && c.IsActive));
		Run.NoErrors();
	}

	[Fact]
	public void ScoreStepsCrossFadeTheBackgroundsAndClouds()
	{
		Play(Run.Returning);
		CloudDecorate cloud = Run.Find<CloudDecorate>("Cloud1");
		Vector3 start = cloud.transform.position;
		Assert.Equal(new[] { "background Background1: background day", "cloud Cloud1: cloud day" },
			Host.Screen().Where(l => l.StartsWith("background") || l.StartsWith("cloud Cloud1")));
		Run.Do("wait 1");
		Assert.True(cloud.transform.position.x > start.x);
		// At most eight courses are played until score reaches baseEnvUpdateStep; 1.5 s later the
		// second background and cloud are opaque white and the first ones fully transparent.
		for (int i = 0; i < 8 && Game.sessionStat.score < Game.config.baseEnvUpdateStep; i++) PlayCourse();
		Run.Do("wait 1.5");
		GameObject[] backgrounds = Game.bgGroup.backgrounds;
		Assert.Equal(Color.white, backgrounds[1].renderer.material.color);
		Assert.Equal(0f, backgrounds[0].renderer.material.color.a);
		Assert.Equal(Color.white, cloud.decorates[1].color);
		Assert.Equal(0f, cloud.decorates[0].color.a);
		float before = cloud.transform.position.x;
		// Waits at most 40 s until a second's move leaves the cloud behind its last position; the
		// new x must lie between oldPos.x and that position.
		for (int i = 0; i < 40 && cloud.transform.position.x >= before; i++)
		{
			before = cloud.transform.position.x;
			Run.Do("wait 1");
		}
		Assert.InRange(cloud.transform.position.x, cloud.oldPos.x, before);
	}

	[Fact]
	public void TheGamesLeaderboardAndAchievementButtonsOpenThePlayService()
	{
		Play(Run.Returning);
		Run.Do("wait 5", "tap PauseButton", "tap LeaderboardButton", "tap AchievementButton");
		Assert.True(Run.Printed("[Play service] leaderboard leaderboard_kitty_in_the_box"));
		Assert.True(Run.Printed("[Play service] achievements:"));
		Assert.Null(GameObject.Find("TitleControl"));
		Run.NoErrors();
	}
}
