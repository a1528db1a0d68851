/*
 * Slide switch bound to the title controller's tutorial setting. initByParent re-reads it and
 * repaints the sliders; each click sends the requested new state with the command and returns it.
 */
using UnityEngine;

public class ToggleTutorialButton : DratetixSlideToggleButton {
	
	/*** Object Methods ***/
	
	public override void initByParent() {
		isOn = _getOnState();
		if (isOn) {
			onSlider.color = normalColor;
			offSlider.color = Color.clear;
		} else {
			onSlider.color = Color.clear;
			offSlider.color = normalColor;
		}
	}
	
	protected override bool _getOnState() {
		return TitleControl.getInstance().TutorialOn;
	}
	
	protected override bool _clickHandler() {
		TitleControl.getInstance().execute(Dratetix.Command.cmdToggleTutorial, !isOn);
		return !isOn;
	}
}
