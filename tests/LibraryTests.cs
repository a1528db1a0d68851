// The library calls (Dratetix) the jobs rest on, each through the project's own classes.
using System.Collections.Generic;
using Dratetix;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	[Fact]
	public void EventManagerCallsEachHandlerOnceAndStopsAfterUnregister()
	{
		EventManager events = new EventManager();
		List<object> got = new List<object>();
		EventManager.EventHandler handler = (sender, args) => got.Add(args);
		// Registering the same handler twice keeps one entry, so 10 is added once and the count is
		// 1, while triggering LoseCombo with no handlers adds nothing.
		events.register(EventName.GainScore, handler);
		events.register(EventName.GainScore, handler);
		events.trigger(EventName.GainScore, this, 10f);
		events.trigger(EventName.LoseCombo, this);
		Assert.Equal(new object[] { 10f }, got);
		Assert.Equal(1, events.getHandlerCount(EventName.GainScore));
		events.unregister(EventName.GainScore, handler);
		events.trigger(EventName.GainScore, this, 15f);
		Assert.Single(got);
		// A handler that hands its place to another while called.
		EventManager.EventHandler once = null;
		// The handler unregisters itself and registers handler while called; trigger 1 adds only
		// 1, so a handler added mid-dispatch first runs on the next trigger, which adds 2.
		once = (sender, args) => { got.Add(args); events.unregister(EventName.LoseCombo, once); events.register(EventName.LoseCombo, handler); };
		events.register(EventName.LoseCombo, once);
		events.trigger(EventName.LoseCombo, this, 1f);
		events.trigger(EventName.LoseCombo, this, 2f);
		Assert.Equal(new object[] { 10f, 1f, 2f }, got);
	}

	[Fact]
	public void EventManagerTimersFireOnceAndHonourPauseResumeAndReset()
	{
		EventManager events = new EventManager();
		List<object> fired = new List<object>();
		// A timer's register returns consecutive ids, and each timer passes its id as sender.
		int first = events.register(2f, (sender, args) => fired.Add(sender));
		int second = events.register(1f, (sender, args) => fired.Add(sender));
		Assert.Equal(first + 1, second);
		// The paused 2 s timer gains nothing from the first 1.5 s and fires only after 1.5 + 1
		// more, while the 1 s timer fires just once.
		events.pauseTimer(first);
		events.checkTimers(1.5f);
		Assert.Equal(new object[] { second }, fired);
		events.resumeTimer(first);
		events.checkTimers(1.5f);
		events.checkTimers(1f);
		Assert.Equal(new object[] { second, first }, fired);
		// resetTimer rearms the fired timer, and with the other unregistered, 5 s brings only one
		// firing.
		events.resetTimer(second);
		events.unregister(first);
		events.checkTimers(5f);
		Assert.Equal(new object[] { second, first, second }, fired);
		// A handler that rearms its own timer and starts another one.
		int repeat = -1;
		// Each firing rearms repeat and starts a new 1 s timer; the one started in the first check
		// fires only in the second, and the one from the second never fires here.
		repeat = events.register(1f, (sender, args) => { fired.Add(sender); events.resetTimer(repeat); events.register(1f, (s, a) => fired.Add(s)); });
		events.checkTimers(1f);
		events.checkTimers(1f);
		Assert.Equal(new object[] { second, first, second, repeat, repeat, repeat + 1 }, fired);
	}

	[Fact]
	public void CommandManagerRunsTheLatestHandlerAndIgnoresUnknownCommands()
	{
		CommandManager commands = new CommandManager();
		List<string> ran = new List<string>();
		// A second register replaces the first handler, and commands with no handler do nothing.
		commands.register(Command.StartGame, args => ran.Add("old " + args));
		commands.register(Command.StartGame, args => ran.Add("new " + args));
		commands.execute(Command.StartGame, 1);
		commands.execute(Command.GameOver, 2);
		commands.unregister(Command.StartGame);
		commands.execute(Command.StartGame, 3);
		Assert.Equal(new[] { "new 1" }, ran);
	}

	class Item : ICachable
	{
		public bool active;
		public int resets;
		public bool IsActive { get { return active; } }
		public void setActive(bool value) { active = value; }
		public void reset() { resets++; active = false; }
	}

	[Fact]
	public void SimpleCacheGrowsByItsStepAndTakesBackWhatIsReturned()
	{
		int made = 0;
		// Two items are made at initialize, and the third fetch grows the cache by its step of 3,
		// giving 5 made.
		SimpleCache cache = new SimpleCache(() => { made++; return new Item(); }, 3);
		cache.initialize(2);
		Item a = (Item)cache.fetch(), b = (Item)cache.fetch();
		Item c = (Item)cache.fetch();
		Assert.Equal(5, made);
		a.active = c.active = true;
		cache.pushBack(a);
		Assert.False(a.active);
		cache.reset();
		// After pushBack, reset counts two resets on the still active c and one on b, and a
		// returns on the third fetch.
		Assert.Equal(2, c.resets);
		Assert.Equal(1, b.resets);
		cache.fetch();
		cache.fetch();
		Assert.Same(a, cache.fetch());
	}

	[Fact]
	public void ParamAnimationRunsEachAnimator()
	{
		ParamAnimation<float> linear = new ParamAnimation<float>(0f, 10f, 2f, new LinearFloatAnimator());
		Assert.Equal(5f, linear.progress(1f));
		Assert.Equal(10f, linear.progress(5f));
		Assert.True(linear.Completed);
		linear.Looping = true;
		linear.reset();
		// Looping, a 2.5 s step past the 2 s end returns the end value 10 and wraps Time to 0.5.
		Assert.Equal(10f, linear.progress(2.5f));
		Assert.Equal(0.5f, linear.Time, 3);
		// At t 0.5 power 2 gives 0.25 × 10 = 2.5 and the inverse power 10 − 2.5 = 7.5; the peak
		// reaches 10 at the midpoint and is back to 5 at 0.75.
		Assert.Equal(2.5f, new PowerFloatAnimator(2f).interpolate(0f, 10f, 0.5f), 3);
		Assert.Equal(7.5f, new InvPowerFloatAnimator(2f).interpolate(0f, 10f, 0.5f), 3);
		Assert.Equal(10f, new PeakFloatAnimator().interpolate(0f, 10f, 0.5f), 3);
		Assert.Equal(5f, new PeakFloatAnimator().interpolate(0f, 10f, 0.75f), 3);
		Assert.Equal(Vector3.zero, new ZigZagVector3Animator().interpolate(Vector3.one, Vector3.up, 1f));
		Assert.Equal(Color.white, new ZigZagColorAnimator().interpolate(Color.white, Color.clear, 1f));
		Assert.Equal("from", new FlipStringAnimator().interpolate("from", "to", 0.99f));
		Assert.True(new FlipBooleanAnimator().interpolate(false, true, 1f));
		ParamAnimation<Vector3> move = new ParamAnimation<Vector3>(Vector3.zero, Vector3.one, 1f, new LinearVector3Animator());
		// After switchEndPoints the move runs from one to zero, so 25% gives 0.75 on each axis.
		move.switchEndPoints();
		Assert.Equal(new Vector3(0.75f, 0.75f, 0.75f), move.setPercent(0.25f));
	}

	[Fact]
	public void ObjectPickingFollowsTheWeightsAndSkipsDisabledObjects()
	{
		// Seeding keeps the 1000 picks repeatable; weights 1 and 9 expect about 100 rare, and 60
		// to 140 is allowed.
		Random.InitState(7);
		ObjectPicking<string> picking = new ObjectPicking<string>();
		picking.initialize();
		picking.addObj("rare", 1f);
		picking.addObj("common", 9f);
		Dictionary<string, int> count = new Dictionary<string, int> { { "rare", 0 }, { "common", 0 } };
		for (int i = 0; i < 1000; i++) count[picking.pick()]++;
		Assert.InRange(count["rare"], 60, 140);
		picking.disableObject("common");
		Assert.Equal("rare", picking.pick());
		picking.disableObject("rare");
		// With both disabled pick returns null; reactivate enables them again, and a weight of 0
		// leaves only common.
		Assert.Null(picking.pick());
		picking.reactivate();
		picking.setProbability("rare", 0f);
		Assert.Equal("common", picking.pick());
	}

	[Fact]
	public void XmlParserKeepsNamesContentAndNesting()
	{
		// The newlines between tags add no children, and the self-closing enabled becomes a named
		// child.
		XNode root = XmlParser.parse("<boxes>\n<box><name>Slide</name><enabled/></box>\n<box><name>Jump</name></box></boxes>", "boxes");
		Assert.Equal(2, root.children.Count);
		Assert.True(root.hasChildren);
		XNode first = root.children[0];
		Assert.Equal("box", first.name);
		Assert.Equal("Slide", first.children[0].content);
		Assert.Equal("enabled", first.children[1].name);
		Assert.False(first.children[0].hasChildren);
		Assert.Equal("Jump", root.children[1].children[0].content);
		Assert.Equal("Choco", XmlParser.parse("<kitty><name>Choco</name></kitty>", "kitty").children[0].content);
		Assert.Equal("8.5", XmlParser.parse("<end>8.5</end>", "end").content);
	}

	[Fact]
	public void DescriptionsReadDecimalsAlikeWhereTheLocaleWritesACommaForThePoint()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so 2.5 and 8.5 must parse alike; finally restores
		// the culture for other tests.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			Assert.Equal(2.5f, new BoxDesc(XmlParser.parse("<box><rating>2.5</rating></box>", "box")).rating);
			Assert.Equal(8.5f, new PlaybackControl.PlaybackRange(XmlParser.parse("<range>\n<end>8.5</end></range>", "range")).end);
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void AchievementStoreSendsProgressUnlocksAndRevealsTheDependant()
	{
		Run.Start(1);
		// Marking the connection as connected lets progress reach GooglePlayManager.
		GooglePlayConnection.state = GPConnectionState.STATE_CONNECTED;
		AchievementStore store = MainLogic.Achievements;
		List<object> unlocked = new List<object>();
		MainLogic.Events.register(EventName.AchievementUnlocked, (sender, args) => unlocked.Add(((Achievement)args).name));

		// Four fruits show as 4000 steps; one box entered unlocks FirstBox, and a further update
		// of 4 unlocks BoxMaster.
		store.update(PropertyName.TotalFruitEaten, 4, true);
		Assert.Equal(4000, SA_Singleton<GooglePlayManager>.instance.achievements["achievement_fruit_lover"].currentSteps);

		store.update(PropertyName.BoxEntered, 1, true);
		Assert.Equal(new object[] { "FirstBox" }, unlocked);
		store.update(PropertyName.BoxEntered, 4, true);
		Assert.Equal(new object[] { "FirstBox", "BoxMaster" }, unlocked);
		Run.NoErrors();
	}
}
