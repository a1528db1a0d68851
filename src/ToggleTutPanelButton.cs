using UnityEngine;

public class ToggleTutPanelButton : GUIButton {
	public GameObject panelRef;						// tutorial panel in title
	public GUIButton[] panelButtons;				// buttons in the panel
	public DratetixSlideToggleButton[] panelSliders;	// sliders in the panel
				
	/*** Object Methods ***/

	protected override void _additionalInit() { 
		TitleControl.Events.register(Dratetix.EventName.onTutPnlToggled,
				new Dratetix.EventManager.EventHandler(onTutPnlToggle));
		
		// initialize buttons in panel
		if (panelButtons != null) {
			foreach (var btn in panelButtons) {
				btn.initByParent();
			}
		}
			
		// initialize sliders in panel
		if (panelSliders != null) {
			foreach (var slider in panelSliders) {
				slider.initByParent();
			}
		}
	}
	
	protected override void _clickHandler() {
		TitleControl.getInstance().execute(Dratetix.Command.cmdToggleTutPnl, null);
	}
	
	/*** Event Handlers ***/
	
	private void onTutPnlToggle(object sender, object args) {
		if (panelRef.active) {
			panelRef.active = false;
		} else {
			panelRef.active = true;
			TitleControl.Events.trigger(Dratetix.EventName.onTutPnlUpdated, this, null);
		}
	}
}
