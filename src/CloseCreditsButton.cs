/*
 * Tints the button downColor while pressed and upColor on release, and clicking deactivates the
 * assigned credits panel.
 */
using UnityEngine;

public class CloseCreditsButton : GUIButton {
	public Color downColor;
	public Color upColor;
	
	public GameObject creditsPanel;
	
	protected override void _mouseDownEffect() {
		guiTexture.color = downColor;
	}
	
	protected override void _mouseUpEffect() {
		guiTexture.color = upColor;
	}
	
	protected override void _clickHandler() {
		creditsPanel.SetActive(false);
	}
}
