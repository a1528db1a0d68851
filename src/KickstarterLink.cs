/*
 * Clicking opens the inspector-set url through Application.OpenURL.
 */
using UnityEngine;

public class KickstarterLink : GUIButton {
	public string url;
	
	protected override void _clickHandler() {
		Application.OpenURL(url);
	}
}
