/*
 * Base for clickable GUITexture buttons: Awake rescales the image through AdjustUI, pressing
 * shrinks it around its center, and releasing restores it and then runs the subclass's
 * _clickHandler. A button flagged as an ads trigger may show ads instead. With sound enabled,
 * clickSfx plays and the handler can wait for the clip to end.
 */
using UnityEngine;
using System.Collections;

using Dratetix;

public class GUIButton : MonoBehaviour {
	public AudioSource clickSfx;
	public float resizeFactor = 0.9f;
	public bool waitForSfx = true;
	public bool hasSfx = false;
	public bool isAdsTrigger = false;
	public bool useUniformAdjust = false;
	
	protected bool triggered;
	protected GUITexture img;
	protected Rect inset;
	private float playbackTime = 0.5f;
	
	private bool shownAd;
	
	private void Awake() {
		img = gameObject.guiTexture;
		if (useUniformAdjust){
			AdjustUI.uniformAdjust(img);
		}else{ AdjustUI.adjust(img); }
		// Stored after scaling, so both the press effect and the release restore work from the
		// adjusted inset.
		inset = img.pixelInset;	
	}
	
	private void Start() {
		if (clickSfx != null) {
			playbackTime = clickSfx.clip.length;
		}
		_additionalInit();
	}
	
	private void OnMouseDown() {
		if (triggered){ return; }
		
		_mouseDownEffect();
	}

	private void OnMouseUp() {
		if (triggered) { return; }
		
		_mouseUpEffect();
		
		if (isAdsTrigger && MainLogic.getInstance().ShouldShowAds) {
			MainLogic.Events.trigger(EventName.PreShowAds, this);	// transparent cover first
			if (MainLogic.getInstance().CanShowAds) {
				MainLogic.getInstance().execute(Command.ShowAds);
				return;	// skip _clickHandler
			}
		}
			
		if (hasSfx) {
			// triggered is set before playing so presses during the sound are ignored; the no-wait
			// branch clears it at once.
			triggered = true;
			clickSfx.Stop();
			clickSfx.Play();
			
			if (waitForSfx) {
				StartCoroutine(delayedTrigger());
			} else {
				triggered = false;
				_clickHandler();		
			}
		}else{
			_clickHandler();		
		}
	}

	private IEnumerator delayedTrigger() {		
		if (MainLogic.Events != null && MainLogic.getInstance().GamePaused) {
			yield return null;
		} else {
			yield return new WaitForSeconds(playbackTime);
		}
		clickSfx.Stop();
		triggered = false;
		_clickHandler();		
	}
	
	public virtual void initByParent(){}
	
	protected virtual void _mouseDownEffect(){
		Rect pinset = inset;
		// Example: with width 100 and resizeFactor 0.9, x shifts by 5 and width becomes 90, so the
		// image stays centered.
		pinset.x += pinset.width * (1-resizeFactor) * 0.5f;
		pinset.y += pinset.height * (1-resizeFactor) * 0.5f;
		pinset.width *= resizeFactor;
		pinset.height *= resizeFactor;
		img.pixelInset = pinset;
	}
	
	protected virtual void _mouseUpEffect(){
		img.pixelInset = inset;		
	}

	protected virtual void _clickHandler(){}
	protected virtual void _additionalInit() {}
}
