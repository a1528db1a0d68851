/*
 * Pauses the game on click and hides itself. It reappears when the game resumes or a reset ends,
 * and it is hidden when the game pauses for the tutorial or ends. Its position is set once at
 * startup from screen ratios, so it sits at the same relative spot on any aspect ratio.
 */
using UnityEngine;

public class PauseButton : ObjectButton {
	
	// where the page is shown (relatively)
	public Vector2 scrnPosRatio;
	
	/*** Object Reference ***/

	protected override void _additionalInit() {
		MainLogic.Events.register(Dratetix.EventName.GameResumed,
			new Dratetix.EventManager.EventHandler(onGameResumed));
		MainLogic.Events.register(Dratetix.EventName.ResetEnd,
			new Dratetix.EventManager.EventHandler(onGameResumed));
		
		// which stage the game is paused
		MainLogic.Events.register(Dratetix.EventName.GamePausedForTutorial,
			new Dratetix.EventManager.EventHandler(hideButton));
		MainLogic.Events.register(Dratetix.EventName.GameOver,
			new Dratetix.EventManager.EventHandler(hideButton));
	
		// adjust UI to current aspect ratio
		transform.position = Camera.main.ScreenToWorldPoint(
			new Vector3(Screen.width * scrnPosRatio.x, 
						Screen.height * scrnPosRatio.y, 10));
	}
		
	protected override void _clickHandler() {
		MainLogic.getInstance().execute(Dratetix.Command.PauseGame, null);
		gameObject.SetActive(false);
	}
	
	/*** Event Handlers ***/
	
	private void hideButton(object sender, object args) {
		gameObject.SetActive(false);
	}
	
	private void onGameResumed(object sender, object args) {
		gameObject.SetActive(true);
		// Restores the original scale in case the button was left shrunk by a press.
		_mouseUpEffect();
	}
}
