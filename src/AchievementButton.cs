using UnityEngine;

public class AchievementButton : GUIButton {
	public bool forTitle = true;
	
	protected override void _clickHandler() {
		TitleControl.getInstance().execute(Dratetix.Command.ShowAchievement);
	}
}
