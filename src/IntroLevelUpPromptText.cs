/*
 * Animates a text message through a small state machine. prompt sets the text, restores the
 * original color and enters PopIn, where popAnim drives the font size from baseSize toward
 * popSize. Display then holds the text for showTime, and FadeOut lowers alpha to zero over
 * fadeTime before returning to Idle and deactivating the object. Updates are skipped while the
 * game is not running.
 */
using UnityEngine;

public class IntroLevelUpPromptText : MonoBehaviour {
	public float popTime = 0.5f;			// duration on increasing size
	public float showTime = 1f;				// how long text is displayed
	public float fadeTime = 0.5f;			// duration of fadeout
	public float popRatio = 1.5f;			// scale
	
	// internal status
	protected enum State {Idle, PopIn, Display, FadeOut};
	protected State state;

	// original properties of text
	protected Color originColor = new Color();
		
	// animation logic
	private bool prompting;
	
	// original data
	private float baseSize;
	private float popSize;
	private Dratetix.ParamAnimation<float> popAnim;
	
	// scene logic
	private float lifeTicks = 0;
	private float fadeTicks = 0;
	
	// others
	private Color tempColor = new Color();
	
	/*** Object Methods ***/
	
	private void Start() {
		AdjustUI.adjust(guiText);
		baseSize = guiText.fontSize;
		// Target size for the pop: a base font of 20 with ratio 1.5 gives 30.
		popSize = baseSize * popRatio;
		originColor = guiText.color;
		
		popAnim = new Dratetix.ParamAnimation<float>(baseSize, popSize, popTime,
					new Dratetix.PeakFloatAnimator());
					
		state = State.Idle;
		gameObject.SetActive(false);
	}
	
	private void Update() {
		if (state != State.Idle && MainLogic.getInstance().GameRunning) {
			switch (state) {
			case State.PopIn:
				guiText.fontSize = (int)popAnim.progress(Time.deltaTime);
				if (popAnim.Completed) {
					lifeTicks = 0;
					state = State.Display;
				}
				break;
			
			case State.Display:
				lifeTicks += Time.deltaTime;
				if (lifeTicks >= showTime) {
					fadeTicks = 0f;
					state = State.FadeOut;
				}
				break;
			
			case State.FadeOut:
				tempColor = guiText.color;
				// Alpha runs from 1 to 0 whatever the original alpha was; 0.25 s into a 0.5 s fade
				// it is 0.5. fadeTicks is read before it is advanced, so the first fade frame is
				// fully opaque.
				tempColor.a = Mathf.Lerp(1f, 0f, fadeTicks / fadeTime);
				guiText.color = tempColor;
				
				fadeTicks += Time.deltaTime;
				if (fadeTicks >= fadeTime) {
					state = State.Idle;
					gameObject.SetActive(false);
				}
				break;
			}
		}
	}
	
	/*** Component Logic ***/
	
	// prompt some messages to display
	public void prompt(string message) {
		guiText.text = message;
		guiText.color = originColor;
		popAnim.reset();
		state = State.PopIn;
		
		gameObject.SetActive(true);
	}
}
