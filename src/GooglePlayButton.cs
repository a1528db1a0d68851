/*
 * Toggles the play-service connection: a click shows the waiting icon and sends a connect or
 * disconnect command, and events from TitleControl set the next action and icon once the result
 * arrives.
 */
using UnityEngine;
using Dratetix;

public class GooglePlayButton : GUIButton {
	public Texture2D[] icons;
	
	protected bool waitingForResult;
	
	protected bool toConnect = true;
	
	protected static int ICON_IDX_CONNECT = 0;
	protected static int ICON_IDX_DISCONNECT = 1;
	protected static int ICON_IDX_WAITING = 2;
	
	protected override void _additionalInit() {
		TitleControl.Events.register(EventName.PlayServiceInitialized, new EventManager.EventHandler(onConnectResult));
		TitleControl.Events.register(EventName.PlayServiceDisconnected, new EventManager.EventHandler(onDisconnected));
	}

	protected override void _clickHandler() {
		// waitingForResult drops clicks until a result or disconnect event clears it.
		if (!waitingForResult) {
			waitingForResult = true;
			guiTexture.texture = icons[ICON_IDX_WAITING];
			if (toConnect){
				TitleControl.getInstance().execute(Command.ConnectPlayService);
			}else{ TitleControl.getInstance().execute(Command.DisconnectPlayService); }
		}
	}
	
	private void onConnectResult(object sender, object args){
		waitingForResult = false;
		// args is the connection result: true means connected, so the next click disconnects.
		toConnect = !(bool)args;
		if ((bool)args){
			guiTexture.texture = icons[ICON_IDX_DISCONNECT];
		}else{ guiTexture.texture = icons[ICON_IDX_CONNECT]; }
	}
	
	private void onDisconnected(object sender, object args) {
		waitingForResult = false;
		toConnect = true;
		guiTexture.texture = icons[ICON_IDX_CONNECT];
	}
}
