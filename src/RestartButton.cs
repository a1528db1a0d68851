/*
 * Sends the restart command to the game session when clicked.
 */
using UnityEngine;

public class RestartButton : GUIButton {

	/*** Object Methods ***/
	
	protected override void _clickHandler() {
		MainLogic.getInstance().execute(Dratetix.Command.RestartGame, null);
	}
}
