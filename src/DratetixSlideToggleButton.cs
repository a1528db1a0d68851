/*
 * A two-slider on/off switch: the slider for the current state gets the display color and the
 * other is cleared. Subclasses supply the starting state through _getOnState and decide the new
 * state in _clickHandler. The base class stores that return value and repaints the sliders on each
 * click.
 */
using UnityEngine;

public class DratetixSlideToggleButton : MonoBehaviour {
	public AudioSource clickSfx;
	public bool hasSfx;
	public GUITexture slot;
	public GUITexture onSlider;
	public GUITexture offSlider;
	
	// internal data
	protected bool triggered = false;
	protected bool isOn;
	protected Rect inset;
	
	// Color needed to show the on/off sliders
	protected static Color normalColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		
	/*** Object Methods ***/
	
	private void Awake() {
		AdjustUI.adjust(guiTexture);
		AdjustUI.adjust(slot);
		AdjustUI.adjust(onSlider);
		AdjustUI.adjust(offSlider);
	}
	
	private void Start() {
		isOn = _getOnState();
		if (isOn) {
			onSlider.color = normalColor;
			offSlider.color = Color.clear;
		} else {
			onSlider.color = Color.clear;
			offSlider.color = normalColor;
		}
		
		_additionalInit();
	}

	// change button state and fire command
	private void OnMouseDown() {
		if (hasSfx) {
			clickSfx.Play();
		}
			
		// The handler's return value becomes the new state; the default simply inverts it.
		isOn = _clickHandler();		
		if (isOn) {
			onSlider.color = normalColor;
			offSlider.color = Color.clear;
		} else {
			onSlider.color = Color.clear;
			offSlider.color = normalColor;
		}
	}
	
	/*** Inits ***/
			
	public virtual void initByParent() {}
	
	/*** Virtual Methods ***/
	
	protected virtual bool _getOnState() {
		return true;
	}
	
	protected virtual bool _clickHandler() {
		return !isOn;
	} 

	protected virtual void _additionalInit() {}
}
