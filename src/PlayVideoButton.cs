/*
 * Sends the play-video command to the game session when clicked.
 */
using UnityEngine;

public class PlayVideoButton : GUIButton {

	/*** Object Methods ***/
	
	protected override void _clickHandler() {
		MainLogic.getInstance().execute(Dratetix.Command.PlayVideo, null);
	}
}
