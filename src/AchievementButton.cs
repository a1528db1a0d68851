/*
 * Clicking sends ShowAchievement to TitleControl when forTitle is true, otherwise to MainLogic.
 */
using UnityEngine;

public class AchievementButton : GUIButton {
	public bool forTitle = true;
	
	protected override void _clickHandler() {
		if (forTitle) {
			TitleControl.getInstance().execute(Dratetix.Command.ShowAchievement);
		} else {
			MainLogic.getInstance().execute(Dratetix.Command.ShowAchievement);
		}
	}
}
