/*
 * Turns mouse or touch input into game commands, in priority order. A press that raycasts onto the
 * UI layer becomes ObjectButtonDown and later ObjectButtonUp. Otherwise, while the game runs, or
 * while a tutorial pause allows control, a press starts the kitty running, an upward drag jumps
 * and a release slides. In other tutorial pauses, a full tap resumes the game and raises
 * TutorialEnd.
 */
using UnityEngine;

using Dratetix;


public class TestDriver : MonoBehaviour
{

	public float threshold = 0.05f;
	public int uiLayer = 0x00000020;
    
	public bool tutoringControl = true;


	protected float acturalThreshold;

	private bool runIssued = false;

	#region lifeCycle

	void Start()
	{
		MainLogic.Events.register(EventName.RunTutorBegin, new EventManager.EventHandler(onRunTutorBegin));
		MainLogic.Events.register(EventName.SlideTutorBegin, new EventManager.EventHandler(onSlideTutorBegin));
		MainLogic.Events.register(EventName.JumpTutorBegin, new EventManager.EventHandler(onJumpTutorBegin));
		MainLogic.Events.register(EventName.GoalTutorBegin, new EventManager.EventHandler(onGoalTutorBegin));
		MainLogic.Events.register(EventName.ResetEnd, new EventManager.EventHandler(onGameRestarted));


		// Converts the screen fraction into pixels: 0.05 on a 1080-pixel-high screen gives 54.
		acturalThreshold = Screen.height * threshold;
	}


	public bool pressed = false;
	private bool pressedObjButton = false;
	private Vector3 startPt;
	/// <summary>
	/// Kept from the press so the up event reports the collider that was pressed.
	/// </summary>
	private RaycastHit hitInfo;

	void Update()
	{
		if (Input.GetMouseButtonDown(0) && 
		    Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, Mathf.Infinity, uiLayer))
		{
			pressedObjButton = true;
			MainLogic.Events.trigger(EventName.ObjectButtonDown, this, hitInfo.collider.tag);

		}
		else if (pressedObjButton && Input.GetMouseButtonUp(0) && !MainLogic.getInstance().GameOver)
		{
			// Skipped while GameOver, so the flag stays set until a restart clears it.
			pressedObjButton = false;
			MainLogic.Events.trigger(EventName.ObjectButtonUp, this, hitInfo.collider.tag);
		}
		// only when the game is running or there's a tutor being displayed
		else if (MainLogic.getInstance().GameRunning ||
			(tutoringControl && MainLogic.getInstance().GamePausedForTutorial))
		{
			if (MainLogic.getInstance().CanControlKitty)
			{
				// The press point is stored for the drag test. A rise of at least acturalThreshold
				// pixels from it issues KittyJump once and clears pressed.
				if (!pressed &&
				    Input.GetMouseButtonDown(0))
				{
					// tap to run
					MainLogic.getInstance().execute(Command.BeginKittyRun);

					pressed = true;

					startPt = Input.mousePosition;
				}
				// slide up to jump
				else if (pressed &&
				         Input.mousePosition.y - startPt.y >= acturalThreshold)
				{
					pressed = false;
					MainLogic.getInstance().execute(Command.KittyJump);
				}
				// touch 'n hold to slide
				else if (Input.GetMouseButtonUp(0))
				{
					pressed = false;
					MainLogic.getInstance().execute(Command.BeginKittySlide);
				}
			}
		}
		else if (MainLogic.getInstance().GamePausedForTutorial)
		{
			if (!pressed &&
			    Input.GetMouseButtonDown(0))
			{
				pressed = true;
			}
			else if (pressed &&
			         Input.GetMouseButtonUp(0))
			{
				pressed = false;

				// resume game
				MainLogic.getInstance().execute(Command.ResumeGame);
				// notify tutor display to dismiss
				MainLogic.Events.trigger(EventName.TutorialEnd, null, null);
			}
		}
	}


	#endregion



	private void onRunTutorBegin(object sender, object args)
	{
		tutoringControl = true;
	}


	private void onSlideTutorBegin(object sender, object args)
	{
		tutoringControl = true;
	}


	private void onJumpTutorBegin(object sender, object args)
	{
		tutoringControl = true;
	}

	private void onGoalTutorBegin(object sender, object args)
	{
		// Turns off tutoring control so that taps during the goal tutorial fall through to the
		// resume branch.
		tutoringControl = false;
	}

	private void onGameRestarted(object sender, object args)
	{
		// Clears press state so that a press held across a restart is not treated as still in
		// progress.
		pressed = false;
		pressedObjButton = false;
	}

}
