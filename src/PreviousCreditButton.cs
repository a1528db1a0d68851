/*
 * Steps the linked credits display back one page when clicked.
 */
using UnityEngine;

public class PreviousCreditButton : GUIButton {
	public CreditsDisplay credits;				// credit components
	
	/*** Object Methods ***/
	
	protected override void _clickHandler() {
		credits.prevPage();
	}
}
