using UnityEngine;

public class CatUnlockPrompt : Dratetix.PersistentSingleton<CatUnlockPrompt> {
	public float displayTime = 1f;		// duration prompt is displayed on screen
	public float fadeTime = 0.5f;		// duration prompt is faded out
	public Texture[] images;			// images of the cat that will be unlocked
	public Texture labelImg;			// unlock label
	
	// shared colors
	protected static Color normalColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	
	// internal data
	protected GUITexture img;			// image in the popup window
	protected GUITexture label;			// label in the popup window
	
	// event registration status
	protected bool registeredSessionEvents;
	protected bool registeredTitleEvents;
	
	// prompt status
	protected bool showingPrompt;
	protected bool fadingPrompt;		// if prompt is ended, composed of two phase
										// show (and stay) -> fadeout
	
	// animation to fadeout
	protected Dratetix.ParamAnimation<Color> fadeAnim;
	
	// internal data
	private bool initialized = false;
	private float ticks;				// time tracking when showing the prompt
	
	
	/*** Object Methods ***/
	public void initialize() {
		// check if the kitty unlock prompt is initialized
		if (initialized == false) {
			attachGUITextures();
			
			// animation
			fadeAnim = new Dratetix.ParamAnimation<Color>(normalColor, Color.clear, 
														fadeTime, new Dratetix.LinearColorAnimator());
			initialized = true;
		}
	}
	
	public void setEventHandlers() {
		// register event handler
		if (TitleControl.Events != null) {
			registerTitleEvents();
		} else if (MainLogic.Events != null) {
			registerGameSessionEvents();
		}
	}
	
	public void reset() {
		// disable message box
		img.color = normalColor;
		img.gameObject.SetActive(false);
	
		label.color = normalColor;
		label.gameObject.SetActive(false);
		
		showingPrompt = false;
		fadingPrompt = false;
	}
	
	/*** Game Logic ***/
	
	private void Update() {
		if (showingPrompt) {
			ticks += Time.deltaTime;
			
			// display period is ended (fadeout will be initiated in next loop)
			if (ticks >= displayTime) {
				showingPrompt = false;
				fadingPrompt = true;
			}
		
		// fadeout: image + label
		} else if (fadingPrompt) {
			fadeAnim.progress(Time.deltaTime);
			img.color = fadeAnim.CurrentValue;
			label.color = fadeAnim.CurrentValue;
		
			// fadeout is ended
			if (fadeAnim.Completed) {
				fadingPrompt = false;
			}
		}
	}
		
	private void attachGUITextures() {
		// image texture
		GameObject imgObj = new GameObject();
		imgObj.transform.parent = gameObject.transform;
		imgObj.transform.position = Vector3.forward * 4;
		imgObj.transform.localScale = Vector3.forward;
		
		img = imgObj.AddComponent<GUITexture>();
		img.pixelInset = new Rect(412, 320, 200, 200);
		img.texture = images[0];
		AdjustUI.adjust(img);
		
		// label texture
		GameObject lblObj = new GameObject();
		lblObj.transform.parent = gameObject.transform;
		lblObj.transform.position = Vector3.forward * 5;
		lblObj.transform.localScale = Vector3.forward;
		
		label = lblObj.AddComponent<GUITexture>();
		label.pixelInset = new Rect(384, 280, 256, 63);
		label.texture = labelImg;
		AdjustUI.adjust(label);
		
		// disable objects
		imgObj.SetActive(false);
		lblObj.SetActive(false);
	}
	
	/*** Event Registration ***/
	
	private void registerGameSessionEvents() {
		MainLogic.Events.register(Dratetix.EventName.KittyUnlocked,
										new Dratetix.EventManager.EventHandler(onCatUnlocked));
		registeredSessionEvents = true;
	}
	
	private void unregisterGameSessionEvents() {
		MainLogic.Events.unregister(Dratetix.EventName.KittyUnlocked,
										new Dratetix.EventManager.EventHandler(onCatUnlocked));
		registeredSessionEvents = false;
	}
	
	private void registerTitleEvents() {
		TitleControl.Events.register(Dratetix.EventName.KittyUnlocked,
										new Dratetix.EventManager.EventHandler(onCatUnlocked));
		registeredTitleEvents = true;
	}
	
	private void unregisterTitleEvents() {
		TitleControl.Events.unregister(Dratetix.EventName.KittyUnlocked,
										new Dratetix.EventManager.EventHandler(onCatUnlocked));
		registeredTitleEvents = false;
	}
	
	/*** Event Handlers ***/
	
	private void onCatUnlocked(object sender, object args) {
		var catIdx = (args as KittyDesc).index;
		if (catIdx >= 2) {
			img.texture = images[catIdx - 2];
		}
		
		img.color = normalColor;
		img.gameObject.SetActive(true);
		label.color = normalColor;
		label.gameObject.SetActive(true);
		
		fadeAnim.reset();
		
		ticks = 0f;
		showingPrompt = true;
	}
}
