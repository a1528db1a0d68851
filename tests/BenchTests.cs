// The test bench's job (level 2): TestControl's buttons, SuperBoxTest and TestCat.
using System.Collections.Generic;
using Dratetix;
using UnityEngine;
using Xunit;

public class BenchTests
{
	[Fact]
	public void BenchButtonsReshapeAndHopTheBoxPushTheCatAndReportItsHits()
	{
		// Level 2 is the bench scene, and the half-second wait lets it start before TestControl is
		// looked up.
		Run.Start(2, Run.Returning);
		Run.Do("wait 0.5");
		TestControl bench = Run.Find<TestControl>("TestControl");
		SuperBox box = bench.superBox;
		List<EventName> raised = new List<EventName>();
		// The handlers record event names in the order raised, so the asserts below check both
		// which events came and their sequence.
		TestControl.Events.register(EventName.KittySlideBegin, (sender, args) => raised.Add(EventName.KittySlideBegin));
		TestControl.Events.register(EventName.KittyHitBoxBegin, (sender, args) => raised.Add(EventName.KittyHitBoxBegin));
		Assert.True(box.frontPanel.activeSelf);
		Assert.False(box.frontTrigger.gameObject.activeSelf);

		// Slide hides the front panel and shows the front trigger, and Jump brings the panel back.
		Run.Do("tap Slide");
		Assert.False(box.frontPanel.activeSelf);
		Assert.True(box.frontTrigger.gameObject.activeSelf);
		Run.Do("tap Jump");
		Assert.True(box.frontPanel.activeSelf);
		// Hop puts the box into Jumping with its first wing animation Flapping.
		Run.Do("tap Hop");
		Assert.Equal(SuperBox.State.Jumping, box.state);
		Assert.Equal("Flapping", box.wingAnims[0].state);

		// In GUI coordinates this press is 768 − 743 = 25 from the top of the screen.
		Run.Do("down 600 743", "up");
		Assert.Equal(new[] { EventName.KittySlideBegin }, raised);
		Run.Do("down 500 743", "up", "wait 0.1");
		Assert.True(bench.cat.velocity.y > 5f);

		box.drop();
		Run.Do("wait 1.5", "tap Dash", "wait 2");
		Assert.True(Run.Printed("cat hits Box"));
		Assert.Equal(new[] { EventName.KittySlideBegin, EventName.KittyHitBoxBegin }, raised);
		Run.NoErrors();
	}
}
