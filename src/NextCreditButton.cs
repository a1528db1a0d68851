using UnityEngine;

public class NextCreditButton : GUIButton {
	public CreditsDisplay credits;				// credit components
	
	/*** Object Methods ***/
	
	protected override void _clickHandler() {
		credits.nextPage();
	}
}
