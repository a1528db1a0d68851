/*
 * Sends the toggle-recording command to the game session when clicked.
 */
using UnityEngine;

public class ShareButton : GUIButton {

	/*** Object Methods ***/
	
	protected override void _clickHandler() {
		MainLogic.getInstance().execute(Dratetix.Command.ToggleRecording, null);
	}
}
