/*
 * Sends the next-kitty command to the title controller when clicked.
 */
using UnityEngine;

public class NextCatButton : GUIButton {

	/*** Object Methods ***/
	
	protected override void _clickHandler() {
		TitleControl.getInstance().execute(Dratetix.Command.NextKitty, null);
	}
}
