/*
 * Shows the selected kitty's name on the title screen. On Start it scales the card and text, then
 * fills in the name right away if the intro logo was already shown, or waits for TitleLateInit
 * otherwise. During a switch the text is blanked and the new index is kept until SwitchKittyEnd
 * shows the name for that index.
 */
using UnityEngine;

public class NameGroup : MonoBehaviour
{
	public GUITexture nameCard;
	public GUIText nameText;
	protected int kittyIdx;

	private void Start ()
	{
		AdjustUI.adjust (nameCard);
		AdjustUI.adjust (nameText);

		if (Dratetix.PersistentSingleton<IntroLogoFlag>.Instance.shown) {
			kittyIdx = PlayerPrefs.GetInt ("selectedKitty");
			onSwitchEnd (null, null);
		} else {
			TitleControl.Events.register (Dratetix.EventName.TitleLateInit, onLateInitDone);
		}

		TitleControl.Events.register (Dratetix.EventName.SwitchKittyBegin, onSwitchKitty);
		TitleControl.Events.register (Dratetix.EventName.SwitchKittyEnd, onSwitchEnd);
	}

	private void onLateInitDone (object sender, object args)
	{
		kittyIdx = PlayerPrefs.GetInt ("selectedKitty");
		onSwitchEnd (null, null);
	}

   	private void onSwitchKitty (object sender, object args)
	{
		// The payload of SwitchKittyBegin is cast to int, so the sender must pass the new index
		// boxed as an int.
		kittyIdx = (int)args;
		nameText.text = string.Empty;
   	}

	private void onSwitchEnd (object sender, object args)
	{
		nameText.text = TitleControl.getInstance ().getKittyName (kittyIdx);
	}
}
