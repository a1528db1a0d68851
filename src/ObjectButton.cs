using UnityEngine;
using System.Collections;

public class ObjectButton : MonoBehaviour {
	public SpriteRenderer img;				// object image	
	public AudioSource clickSfx;				// audio on click
	public bool hasSfx = false;
		
	// internal data
	protected bool triggered = false;
	protected float originScale;
	
	// how button is resized when clicked
	public float resizeFactor = 0.9f;
	private float playbackTime = 0.5f;
	public bool waitForSfx = true;
	
	/*** Object Methods ***/
	
	private void Start() {
		originScale = transform.localScale.x;
		// calculate playback time if hasSfx
		if (clickSfx != null) {
			playbackTime = clickSfx.clip.length;
		}
		
		// register event handlers
		MainLogic.Events.register(Dratetix.EventName.ObjectButtonDown, 
			new Dratetix.EventManager.EventHandler(onButtonDown));
		MainLogic.Events.register(Dratetix.EventName.ObjectButtonUp, 
			new Dratetix.EventManager.EventHandler(onButtonUp));

		_additionalInit();
	}
	
	// trigger button output only when sfx is finished
	private IEnumerator delayedTrigger() {
		yield return new WaitForSeconds(playbackTime);
		clickSfx.Stop();
		
		triggered = false;
		_clickHandler();
	}
	
	/*** Inits ***/
	
	public virtual void initByParent() {}
	
	/*** Virtual Methods ***/
	
	protected virtual void _additionalInit() {}
	
	protected virtual void _clickHandler() {}
	
	protected virtual void _mouseDownEffect() {
		transform.localScale = Vector3.one * originScale * resizeFactor;
	}

	protected virtual void _mouseUpEffect() {
		transform.localScale = Vector3.one * originScale;
	}
	
	/*** Event Handlers ***/
	
	private void onButtonDown(object sender, object args) {
		if (triggered) return;
		
		_mouseDownEffect();
	}
	
	private void onButtonUp(object sender, object args) {
		if (triggered) return;
		
		_mouseUpEffect();
		
		// handle sfx on button click
		if (hasSfx) {
			triggered = true;
			clickSfx.Stop();
			clickSfx.Play();
			if (waitForSfx) {
				StartCoroutine(delayedTrigger());
			} else {
				triggered = false;
				_clickHandler();
			}
		} else {
			_clickHandler();
		}
	}
}
