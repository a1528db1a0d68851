/*
 * Opens the leaderboard by sending the command to either the title controller or the game session,
 * chosen by forTitle.
 */
using UnityEngine;

public class LeaderboardButton : GUIButton {
	public bool forTitle = true;			// where this button is used

	/*** Object Methods ***/
	
	protected override void _clickHandler() {
		if (forTitle) {
			TitleControl.getInstance().execute(Dratetix.Command.ShowLeaderboard, null);
		} else {
			MainLogic.getInstance().execute(Dratetix.Command.ShowLeaderboard, null);
		}
	}
}
