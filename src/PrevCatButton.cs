/*
 * Sends the previous-kitty command to the title controller when clicked.
 */
using UnityEngine;

public class PrevCatButton : GUIButton {

	/*** Object Methods ***/
	
	protected override void _clickHandler() {
		TitleControl.getInstance().execute(Dratetix.Command.PrevKitty, null);
	}
}
