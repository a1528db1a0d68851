/*
 * Tints with downColor while pressed and upColor on release. A click asks the title controller to
 * toggle the tutorial panel.
 */
using UnityEngine;

public class TutPanelOKButton : GUIButton {
	public Color downColor;
	public Color upColor;
	
	/*** Object Methods ***/
	
	protected override void _mouseDownEffect() {
		guiTexture.color = downColor;
	}
	
	protected override void _mouseUpEffect() {
		guiTexture.color = upColor;
	}
	
	protected override void _clickHandler() {
		TitleControl.getInstance().execute(Dratetix.Command.cmdToggleTutPnl, null);
	}
}
