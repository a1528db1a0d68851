using UnityEngine;

public class InitMaskPrompt : MonoBehaviour {
	public GUIText prompt;			// prompt object
	public string[] promptTexts;	// messages to display
	public float updateTime = 1f;	// time between message update
	
	// internal data
	protected int promptIdx = 0;
	private float ticks = 0;
	
	/*** Game Logic ***/
	
	private void Update() {
		ticks += Time.deltaTime;
		
		if (ticks >= updateTime) {
			ticks -= updateTime;
			promptIdx = (promptIdx + 1) % promptTexts.Length;
			prompt.text = promptTexts[promptIdx];
		}
	}
}
