using UnityEngine;

// Prompt message for each intro level up
public class IntroLevelUpPrompt : MonoBehaviour {
	public IntroLevelUpPromptText promptText;
	public string[] messages;
	
	// msg idx for all levels completed
	protected static int MSG_IDX_COMPLETED = 0;
	
	private void Start() {
		// register event handler
		MainLogic.Events.register(Dratetix.EventName.IntroLevelUp, 
			new Dratetix.EventManager.EventHandler(onIntroLevelUp));
		MainLogic.Events.register(Dratetix.EventName.IntroCompleted, 
			new Dratetix.EventManager.EventHandler(onIntroCompleted));
	}
	
	/*** Event Handlers ***/
	
	// show prompt based on level
	private void onIntroLevelUp(object sender, object args) {
		promptText.prompt(messages[(int)args]);
	}
	
	// show prompt after intro is completed
	private void onIntroCompleted(object sender, object args) {
		promptText.prompt(messages[MSG_IDX_COMPLETED]);
	}
}
