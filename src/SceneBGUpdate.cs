/*
 * Cross-fades a cycle of backgrounds: each EnvironmentUpdate event advances the index, and Update
 * fades the new background in and the old one out over transitTime.
 */
using UnityEngine;

using Dratetix;

public class SceneBGUpdate : MonoBehaviour {
	public GameObject[] backgrounds;
	public float transitTime = 0.5f;
	public Color clearColor = new Color(1,1,1,0);
	
	protected int bgIndex = 0;
	protected int oldIndex = 0;
	protected bool inTransition = false;
	protected float ticks = 0;
	
	public void reset(){
		bgIndex = 0;
		oldIndex = 0;
		inTransition = false;
		// Needs at least three backgrounds; only the first starts visible.
		backgrounds[0].renderer.material.color = Color.white;
		backgrounds[1].renderer.material.color = clearColor;
		backgrounds[2].renderer.material.color = clearColor;
	}
	
	void Start () {
		registerEvents();	
	}
	
	void Update () {
		if (inTransition){
			ticks += Time.deltaTime;
			if (ticks >= transitTime){
				inTransition = false;
				backgrounds[bgIndex].renderer.material.color = Color.white;
				backgrounds[oldIndex].renderer.material.color = clearColor;
				return;
			}
			// Example: transitTime 0.5 and ticks 0.25 put both colors halfway between clear and
			// white.
			backgrounds[bgIndex].renderer.material.color = Color.Lerp(clearColor, Color.white, ticks/transitTime);
			backgrounds[oldIndex].renderer.material.color = Color.Lerp(Color.white, clearColor, ticks/transitTime);
		}	
	}
	
	private void registerEvents(){
		MainLogic.Events.register(EventName.EnvironmentUpdate, new EventManager.EventHandler(onBGUpdate));
	}
	
	private void onBGUpdate(object sender, object args){
		// An event that arrives during a fade hides the outgoing background at once, before the
		// indices move on.
		if (inTransition){ backgrounds[oldIndex].renderer.material.color = clearColor; }
		oldIndex = bgIndex;
		// The index wraps, so with three backgrounds the order runs 0, 1, 2, 0 and so on.
		bgIndex = (bgIndex + 1) % backgrounds.Length;
		ticks = 0;
		inTransition = true;
	}
}
