using UnityEngine;

public class ToggleSettingsPanelButton : GUIButton {
	public GameObject panelRef;						// setting panel in title
	public GUIButton[] panelButtons;				// buttons in the panel
	public DratetixSlideToggleButton[] panelSliders;	// sliders in the panel
	
	// showingPanel is controled by onSettingsPnlToggle event
	protected bool showingPanel = false;
					
	/*** Object Methods ***/

	protected override void _additionalInit() { 
		TitleControl.Events.register(Dratetix.EventName.onSettingsPnlToggled,
				new Dratetix.EventManager.EventHandler(onSettingsPnlToggle));
				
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
		onSettingsPnlToggle(null, null);
	}
	
	/*** Event Handlers ***/
	
	private void onSettingsPnlToggle(object sender, object args) {
		if (showingPanel) {
			panelRef.SetActive(false);
			showingPanel = false;
		} else {
			panelRef.SetActive(true);
			showingPanel = true;
		}
	}
}
