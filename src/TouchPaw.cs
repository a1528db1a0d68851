/*
 * Shows a touch indicator, a paw sprite over a spinning ring, that reacts to the kitty's run,
 * slide and jump events from MainLogic. A run press places the whole indicator at the pointer and
 * grows the paw. A slide fades it out, and a jump also lifts the paw while fading; once the fade
 * completes the object hides itself. While the game is paused for the tutorial, demoSlide and
 * demoJump replay these effects on loop using unscaled time.
 */
using UnityEngine;

using Dratetix;

public class TouchPaw : MonoBehaviour {

	public Transform pawTr;
	public Transform ringTr;
	public SpriteRenderer paw;
	public SpriteRenderer ring;
	
	public Vector3 moveUpOffset;
	public Vector3 baseScale;
	public Vector3 pushedScale;
	
	public float rotateSpeed = 1f;
	public float fadeoutTime = 0.5f;
	public float pushTime = 0.3f;
	
	/// <summary>
	/// Gameplay states are advanced only while MainLogic reports the game running, and demo states
	/// only while it is paused for the tutorial. Inactive is never advanced.
	/// </summary>
	protected enum State
	{
		Inactive = 0,
		Active = 1,
		FadeOut = 2,
		FadeOutUp = 3,
		
		RunDemo = 4,
		SlideDemo = 5,
		JumpDemo = 6,
	}
	
	protected State state;
	
	protected Vector3 mouse;
	
	/// <summary>
	/// White with zero alpha, so the color fade only lowers opacity.
	/// </summary>
	protected Color transparent;
	
	private ParamAnimation<Color> fadeoutColorAnim;
	private ParamAnimation<Vector3> fadeoutMoveAnim;
	private ParamAnimation<Vector3> fadeoutScaleAnim;

	/// <summary>
	/// Colors are reset to opaque white because an earlier fade may have left them transparent.
	/// Showing starts the run demo, where only the ring spins.
	/// </summary>
	public void toggle (bool show)
	{
		gameObject.SetActive(show);
		paw.color = Color.white;
		ring.color = Color.white;
		
		if (show)
		{
			state = State.RunDemo;
		}
		else
		{
			state = State.Inactive;
		}
	}
	
	/// <summary>
	/// Takes normalized screen coordinates: pos (0.5, 0.5) on a 1920x1080 screen gives (960, 540),
	/// converted to world space 10 units in front of the main camera.
	/// </summary>
	public void putPaw (Vector3 pos)
	{
		mouse = new Vector3 (pos.x*Screen.width, pos.y*Screen.height, 0f);
		mouse.z = 10f;
		
		transform.position = Camera.main.ScreenToWorldPoint(mouse);
		pawTr.localPosition = Vector3.zero;
		pawTr.localScale = baseScale;
	}

	/// <summary>
	/// true moves only the paw and leaves the ring where the press started; false moves the whole
	/// indicator.
	/// </summary>
	public void putPaw (bool justThePaw)
	{
		mouse = Input.mousePosition;
		mouse.z = 10f;
		
		if (justThePaw)
		{
			pawTr.position = Camera.main.ScreenToWorldPoint(mouse);
		}
		else
		{
			transform.position = Camera.main.ScreenToWorldPoint(mouse);
		}
	}
	
	// call from intro, so that states should be switched every time control functions are called externally.
	public void demoSlide()
	{
		// The animations are reset before the state changes, so Update never advances a demo from
		// stale values.
		readySlideDemo();
		state = State.SlideDemo;
	}
	
	public void demoJump()
	{
		readyJumpDemo();
		state = State.JumpDemo;
	}
	
	/// <summary>
	/// Handlers are registered before the object deactivates itself, so a run event can still wake
	/// it later.
	/// </summary>
	void Start ()
	{
		initialize ();
		gameObject.SetActive(false);
	}
	
	void Update ()
	{
		// Each running frame the paw tracks the pointer; in FadeOutUp the move animation then
		// overrides that position.
		if (MainLogic.getInstance().GameRunning)
		{
			// follow where user pressed
			putPaw (true);
			
			switch (state)
			{
			case State.Active:
				// do in realtime
				pawTr.localScale = fadeoutScaleAnim.progress(Time.deltaTime);
				// additional rotation on ring
				ringTr.Rotate (0f, 0f, rotateSpeed * Time.deltaTime);
				break;
				
			case State.FadeOut:
				pawTr.localScale = fadeoutScaleAnim.progress(Time.deltaTime);
				fadeoutColorAnim.progress(Time.deltaTime);
				
				paw.color = fadeoutColorAnim.CurrentValue;
				ring.color = fadeoutColorAnim.CurrentValue;
				
				// Completion is judged by the color fade alone, which lasts fadeoutTime, not by
				// the scale animation, which lasts pushTime.
				if (fadeoutColorAnim.Completed)
				{
					gameObject.SetActive(false);
					state = State.Inactive;
				}
				
				break;
				
			case State.FadeOutUp:
				pawTr.localScale = fadeoutScaleAnim.progress(Time.deltaTime);
				fadeoutColorAnim.progress(Time.deltaTime);
				
				paw.color = fadeoutColorAnim.CurrentValue;
				ring.color = fadeoutColorAnim.CurrentValue;
				
				pawTr.position = fadeoutMoveAnim.progress(Time.deltaTime);
				
				if (fadeoutColorAnim.Completed)
				{
					gameObject.SetActive(false);
					state = State.Inactive;
				}
				break;
			}
		}
		else if (MainLogic.getInstance().GamePausedForTutorial)
		{
			switch (state)
			{
			case State.RunDemo:
				// Unscaled time keeps the demo animating regardless of Time.timeScale while
				// paused.
				ringTr.Rotate (0f, 0f, rotateSpeed * Time.unscaledDeltaTime);
				break;
								
			case State.SlideDemo:
				pawTr.localScale = fadeoutScaleAnim.progress(Time.unscaledDeltaTime);
				fadeoutColorAnim.progress(Time.unscaledDeltaTime);
				
				paw.color = fadeoutColorAnim.CurrentValue;
				ring.color = fadeoutColorAnim.CurrentValue;
				break;
				
			case State.JumpDemo:
				pawTr.localScale = fadeoutScaleAnim.progress(Time.unscaledDeltaTime);
				fadeoutColorAnim.progress(Time.unscaledDeltaTime);
				
				paw.color = fadeoutColorAnim.CurrentValue;
				ring.color = fadeoutColorAnim.CurrentValue;
				
				pawTr.position = fadeoutMoveAnim.progress(Time.unscaledDeltaTime);
				break;
			}
		}
	}
	
	#region local initialization and callback facility
	
	private void initialize ()
	{
		registerEvents ();
		
		transparent = new Color (1, 1, 1, 0);
		fadeoutColorAnim = new ParamAnimation<Color>(Color.white, transparent, fadeoutTime, new LinearColorAnimator());
		// Both endpoints start as moveUpOffset; readyJumpDemo and onJumped reset them from the
		// paw's current position before the move is used.
		fadeoutMoveAnim = new ParamAnimation<Vector3>(moveUpOffset, moveUpOffset, fadeoutTime, new LinearVector3Animator());
		fadeoutScaleAnim = new ParamAnimation<Vector3>(baseScale, pushedScale, pushTime, new LinearVector3Animator());
		
		state = State.Inactive;
	}

	private void registerEvents ()
	{
		// register events
		MainLogic.Events.register (EventName.KittyRunBegin, onPressed);
		MainLogic.Events.register (EventName.KittySlideBegin, onReleased);
		MainLogic.Events.register (EventName.KittyJumpBegin, onJumped);
		MainLogic.Events.register (EventName.GameOver, onGameOver);
	}
	
	private void readySlideDemo ()
	{
		fadeoutColorAnim.reset ();
		// Scale runs from pushed back to base and repeats, mimicking a release.
		fadeoutScaleAnim.reset (pushedScale, baseScale, fadeoutTime);

		fadeoutColorAnim.Looping = true;
		fadeoutScaleAnim.Looping = true;
	}
	
	private void readyJumpDemo ()
	{
		fadeoutColorAnim.reset ();
		fadeoutScaleAnim.reset (pushedScale, baseScale, fadeoutTime);
		fadeoutMoveAnim.reset (pawTr.position, pawTr.position + moveUpOffset, fadeoutTime);

		fadeoutColorAnim.Looping = true;
		fadeoutScaleAnim.Looping = true;
		fadeoutMoveAnim.Looping = true;
	}

	private void removeLooping ()
	{
		fadeoutColorAnim.Looping = false;
		fadeoutScaleAnim.Looping = false;
		fadeoutMoveAnim.Looping = false;
	}
		
	#endregion
	
	#region events
	
	/// <summary>
	/// Moves the whole indicator to the pointer, recenters the paw and starts a single, non-looping
	/// grow from baseScale to pushedScale over pushTime. Looping is cleared in case a demo left it
	/// set.
	/// </summary>
	private void onPressed (object sender, object args)
	{
		putPaw(false);
		
		paw.color = Color.white;
		ring.color = Color.white;
		
		pawTr.localPosition = Vector3.zero;
		
		fadeoutScaleAnim.reset (baseScale, pushedScale, pushTime);
		removeLooping ();
		
		gameObject.SetActive(true);
		
		state = State.Active;
	}
	
	private void onReleased (object sender, object args)
	{
		fadeoutColorAnim.reset ();
		// Shrinks from whatever scale the press reached, so an early release never jumps to
		// pushedScale first.
		fadeoutScaleAnim.reset (pawTr.localScale, baseScale, pushTime);
		removeLooping ();
		
		state = State.FadeOut;
	}

	private void onJumped (object sender, object args)
	{
		fadeoutColorAnim.reset ();
		// The lift starts from the paw's current world position and ends moveUpOffset above it.
		fadeoutMoveAnim.reset (pawTr.position, pawTr.position + moveUpOffset, fadeoutTime);
		fadeoutScaleAnim.reset (pawTr.localScale, baseScale, pushTime);
		removeLooping ();
		
		state = State.FadeOutUp;
	}
	
	private void onGameOver (object sender, object args)
	{		
		// deactivate itself when game over.
		toggle(false);
	}

	#endregion
}
