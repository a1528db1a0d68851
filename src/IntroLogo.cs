using UnityEngine;

public class IntroLogo : MonoBehaviour {
	public GUITexture bg;			// background image
	public GUITexture logo;			// the logo
	
	public float displayTime = 1f;	// how long logo is present
	public float fadeTime = 0.5f;	// duration of fade in/out
	
	// internal data
	protected Color originColor;
	protected bool fadingIn = true;
	protected bool presenting = false;
	private float ticks = 0;
	
	/*** Object Methods ***/
	
	private void Start() {
		originColor = logo.color;
		
		// hide the logo if it has been shown
		if (Dratetix.PersistentSingleton<IntroLogoFlag>.Instance.shown) {
			gameObject.SetActive(false);
		}
	}
	
	private void Update() {
		// fading-in
		if (fadingIn) {
			logo.color = Color.Lerp(Color.clear, originColor, ticks / fadeTime);
			ticks += Time.deltaTime;
			
			if (ticks >= fadeTime) {
				ticks -= fadeTime;
				logo.color = originColor;
				fadingIn = false;
				presenting = true;
			}
			
		// presenting
		} else if (presenting) {
			ticks += Time.deltaTime;
			
			if (ticks >= displayTime) {
				ticks -= displayTime;
				presenting = false;
			}
		
		// fading-out
		} else {
			logo.color = Color.Lerp(originColor, Color.clear, ticks / fadeTime);
			ticks += Time.deltaTime;
			
			if (ticks >= fadeTime) {
				// set the flag
				Dratetix.PersistentSingleton<IntroLogoFlag>.Instance.shown = true;
				
				TitleControl.Events.trigger(Dratetix.EventName.LogoDisplayed, this, null);
				gameObject.SetActive(false);
			}
		}
	}
}
