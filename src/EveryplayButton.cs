/*
 * Clicking calls Everyplay.Show, with no other state or checks.
 */
using UnityEngine;

public class EveryplayButton : GUIButton {
	protected override void _clickHandler() {
		Everyplay.Show();		
	}
}
