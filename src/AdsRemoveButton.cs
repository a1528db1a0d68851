/*
 * Clicking sends the PurchaseAdsRemoval command to the title controller.
 */
using UnityEngine;
using Dratetix;

public class AdsRemoveButton : GUIButton {
	protected override void _clickHandler() {
		TitleControl.getInstance().execute(Command.PurchaseAdsRemoval);
	}
}
