/*
 * Slide switch bound to the title controller's sound setting. initByParent re-reads that setting
 * and repaints the sliders; each click sends the toggle command and returns the inverted state.
 */
using UnityEngine;

public class ToggleSoundButton : DratetixSlideToggleButton {
	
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
		return TitleControl.getInstance().SoundOn;
	}
	
	protected override bool _clickHandler() {
		TitleControl.getInstance().execute(Dratetix.Command.ToggleSound, null);
		return !isOn;
	}
}
