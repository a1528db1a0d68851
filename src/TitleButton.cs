using UnityEngine;

public class TitleButton : GUIButton {
	public int titleSceneIdx;			// index for level select scene
	
	/*** Object Methods ***/

	protected override void _clickHandler() {
		MainLogic.getInstance().execute(Dratetix.Command.BackToTitle, titleSceneIdx);
	}
}
