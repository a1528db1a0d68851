/*
 * Drives the cat's Animator through one integer parameter named state, switching it in response to
 * MainLogic events and Kitty's direct calls, and swaps the cat's texture for a chosen skin.
 */
using UnityEngine;
using Dratetix;

public class KittyVisual : MonoBehaviour {
	public GameObject catGeo;
	public Animator animControl;

	protected static readonly int ANIM_STATE_IDLE = 0;
	protected static readonly int ANIM_STATE_FALLING = 1;
	protected static readonly int ANIM_STATE_LANDING = 2;
	protected static readonly int ANIM_STATE_RUNNING = 3;
	protected static readonly int ANIM_STATE_SLIDING = 4;
	protected static readonly int ANIM_STATE_FAILED = 5;

	private bool initialized = false;
	private bool isLanding = false;
	private bool hasJumped = false;

	private int stateHash = 0;

	public void setSkin(int index)
	{
		// Unity's renderer.material gives this renderer its own material instance, so changing its
		// texture leaves other users of the shared material alone.
		catGeo.renderer.material.mainTexture = MainLogic.getInstance().getKittySkin(index);
	}

	public void setJump(bool jumped)
	{
		hasJumped = jumped;
	}

	public void playLandingAnim()
	{
		animControl.SetInteger(stateHash, ANIM_STATE_LANDING);
		isLanding = true;
	}

	/// <summary>
	/// Must run before any SetInteger call, since stateHash stays 0 until it is computed here;
	/// Kitty.initialize calls it once.
	/// </summary>
	public void initialize()
	{
		this.registerEvents();

		stateHash = Animator.StringToHash("state");
		
		animControl.SetInteger(stateHash, ANIM_STATE_FALLING);

		initialized = true;
	}

	private void Update() {
	}

	private void registerEvents()
	{
		MainLogic.Events.register(EventName.KittyRunBegin, onRunBegin);
		// Transition reuses the running animation, and a jump below reuses the sliding one.
		MainLogic.Events.register(EventName.KittyTransitionBegin, onRunBegin);
		MainLogic.Events.register(EventName.KittySlideBegin, onSlideBegin);
		MainLogic.Events.register(EventName.KittyJumpBegin, onSlideBegin);
		MainLogic.Events.register(EventName.KittyTransitionEnd, onStandUp);
		MainLogic.Events.register(EventName.KittyFall, onFallBegin);
		MainLogic.Events.register(EventName.KittyMissBox, onFailed);
	}

	private void onStandUp(object sender, object args)
	{
		animControl.SetInteger(stateHash, ANIM_STATE_IDLE);
	}

	private void onRunBegin(object sender, object args)
	{
		animControl.SetInteger(stateHash, ANIM_STATE_RUNNING);
	}

	private void onSlideBegin(object sender, object args)
	{	
		animControl.SetInteger(stateHash, ANIM_STATE_SLIDING);
	}

	private void onFallBegin(object sender, object args)
	{
		animControl.SetInteger(stateHash, ANIM_STATE_FALLING);
	}

	private void onFailed(object sender, object args)
	{
		// After setJump(true), a miss no longer plays the failure animation.
		if (!hasJumped) {
			animControl.SetInteger(stateHash, ANIM_STATE_FAILED);
		}
	}
}
