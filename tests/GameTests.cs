// The game scene's jobs (level 1), from the host's start at the title.
using System.Linq;
using Dratetix;
using UnityEngine;
using Xunit;

public class GameTests
{
	static MainLogic Game { get { return MainLogic.getInstance(); } }

	// From the title, as the player gets there.
	static void Play(System.Action saved = null)
	{
		Run.Start(0, saved);
		Run.Do("wait 3", "tap StartButton", "wait 1");
	}

	[Fact]
	public void StartingAGameAssemblesCoursesAndDropsTheKittyOnTheFirstCake()
	{
		Play(Run.Returning);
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
		Assert.Equal(first.Origin + first.Length * 1.5f * first.Direction, Game.mainCamera.pivotTr.position);
		Assert.True(Run.Shows("sound on, playing game music"));
		Assert.True(Everyplay.IsRecording());
		Run.NoErrors();
	}

	[Fact]
	public void TitleButtonGoesBackToTheTitleWhichSkipsTheLogo()
	{
		Play(Run.Returning);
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
}
