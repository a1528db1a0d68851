/*
 * Activates the assigned credits panel object when clicked.
 */
using UnityEngine;

public class ShowCreditsButton : GUIButton {
	public GameObject creditsPanel;
	
	/*** Object Methods ***/
	
	protected override void _clickHandler() {
		creditsPanel.SetActive(true);
	}
}
