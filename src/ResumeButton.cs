/*
 * Sends the resume command to the game session when clicked.
 */
using UnityEngine;

public class ResumeButton : GUIButton {

	/*** Object Methods ***/
	
	protected override void _clickHandler() {
		MainLogic.getInstance().execute(Dratetix.Command.ResumeGame, null);
	}
}
