using UnityEngine;
using System.Text;

public class ComboDisplay : MonoBehaviour {
	public GUITexture countImg;			// images on the badge
	public GUITexture factorImg;
	public GUIText countText;
	public Texture[] countImages;		// reference of images
	public Texture[] factorImages;

	private float popScale = 1.2f;		// scaling factor of the number
	private float popTime = 0.2f;		// duration of animation
	
	// objects
	private StringBuilder textBuilder;
	private Dratetix.ParamAnimation<float> popAnim;
	
	// game state
	private bool showingCombo;
	private bool popingBadge;

	// component related
	private int countNum;
	private int factorNum;

	private int comboPerLevel;
	private int comboCount;
	private int factorIdx;
	private Rect originInset;
	private Rect scaleInset;
	
	/*** Object Methods ***/
	
	private void Start() {
		// register event handler
		registerEvents();
		
		// aspect ratio adjustment
		AdjustUI.adjust(countImg);
		AdjustUI.adjust(factorImg);
		AdjustUI.adjust(countText);
		
		originInset = countImg.pixelInset;
		popAnim = new Dratetix.ParamAnimation<float>(1f, popScale, popTime, 
			new Dratetix.PeakFloatAnimator());
			
		// composer that builds count number
		textBuilder = new StringBuilder(4);
		
		// cache data
		countNum = countImages.Length;
		factorNum = factorImages.Length;
		
		// get config data
		comboPerLevel = MainLogic.getInstance().config.comboPerLevel;
		
		reset();
	}
	
	private void Update() {
		if (MainLogic.getInstance().GameRunning && popingBadge) {
			scaleBadge(popAnim.progress(Time.deltaTime));
			if (popAnim.Completed) {
				countImg.pixelInset = originInset;
				popingBadge = false;
			}
		}
	}
	
	/*** Component Methods ***/
	
	private void registerEvents() {
		MainLogic.Events.register(Dratetix.EventName.ResetEnd,
			new Dratetix.EventManager.EventHandler(onResetEnd));
		MainLogic.Events.register(Dratetix.EventName.GainCombo,
			new Dratetix.EventManager.EventHandler(gainCombo));
		MainLogic.Events.register(Dratetix.EventName.LoseCombo,
			new Dratetix.EventManager.EventHandler(loseCombo));
	}
	
	// clean data for restart
	private void reset() {
		comboCount = 0;
		factorIdx = 0;
		showingCombo = false;
		popingBadge = false;
		countImg.pixelInset = originInset;
		gameObject.SetActive(false);
	}
	
	private void scaleBadge(float scale) {
		scaleInset = originInset;
		scaleInset.x += scaleInset.width * (1f - scale) * 0.5f;
		scaleInset.y += scaleInset.height * (1f - scale) * 0.5f;
		scaleInset.width *= scale;
		scaleInset.height *= scale;
		
		countImg.pixelInset = scaleInset;
	}
	
	/*** Event Handlers ***/
	
	private void onResetEnd(object sender, object args) {
		reset();
	}
	
	// gain combo (the player slays sth)
	private void gainCombo(object sender, object args) {
		comboCount++;
		if (comboCount > 1) {
			if (!showingCombo) {
				showingCombo = true;
				gameObject.SetActive(true);
			}
			
			// update text
			textBuilder.Length = 0;
			textBuilder.Append(comboCount);
			countText.text = textBuilder.ToString();
			
			// update images
			countImg.texture = countImages[comboCount % countNum];
			factorIdx = comboCount / comboPerLevel;
			if (factorIdx >= factorNum) {
				factorIdx = factorNum - 1;
			}
			factorImg.texture = factorImages[factorIdx];
			
			// reset the pop animation and trigger it later
			popAnim.reset();
			popingBadge = true;
		}
	}
	
	// lose combo (hit by an enemy)
	private void loseCombo(object sender, object args) {
		reset();
	}	
}
