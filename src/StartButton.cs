/*
 * On click, shows a mask and fades it from clear to white over fadeoutTime, advancing once per
 * frame, then loads the scene at sessionSceneIdx.
 */
using UnityEngine;
using System.Collections;

public class StartButton : GUIButton {
	public GUITexture fadeoutMask;				// mask
	public int sessionSceneIdx = 1;				// destination scene index
	public float fadeoutTime = 0.5f;			// fadeout transition time

	private float ticks;
	
	/*** Object Methods ***/
	
	protected override void _clickHandler() {
		triggered = true;
		ticks = 0f;
		fadeoutMask.gameObject.SetActive(true);
		StartCoroutine(fadeout());
	}
	
	private IEnumerator fadeout() {
		while (ticks < fadeoutTime) {
			// With fadeoutTime 0.5 and 0.25 s elapsed, the mask is halfway to white.
			fadeoutMask.color = Color.Lerp(Color.clear, Color.white, ticks / fadeoutTime);
			ticks += Time.deltaTime;
			yield return null;
		}
		
		Application.LoadLevel(sessionSceneIdx);
	}
}
