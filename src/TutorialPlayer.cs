/*
 * Drives the slide and jump tutorials from MainLogic events. Landing, or the first jump box, shows
 * the run instruction; reaching a trigger speed while running shows the slide or jump instruction;
 * the pre-transition event shows a goal image. tutoringSlide picks the lesson in progress, and
 * slideTutorShown and jumpTutorShown, seeded from TutorialFlags, stop a lesson repeating. Each
 * step pauses the game through Command.PauseForTutorial and announces itself with an event.
 */
using UnityEngine;

using Dratetix;

public class TutorialPlayer : MonoBehaviour {
	public enum TutorialState {
		Inactive,
		RunTutor,
		RunPractice,
		SlideTutor,
		SlidePractice,
		JumpTutor,
		JumpPractice,
		ShowGoal
	}
	public NeoKitty cat;
	public TouchPaw paw;
	public GUITexture tutorImg;
	public GUITexture goalImg;
	public Texture[] instructions;
	public Texture[] goals;
	public Vector3[] pawAnchors;
	public TutorialState state;

	/// <summary>
	/// Speed the running cat must reach in RunPractice before the slide lesson starts;
	/// jumpTriggerSpeed does the same for the jump lesson.
	/// </summary>
	public float slideTriggerSpeed;
	public float jumpTriggerSpeed;
	
	public bool needTutor = true;
	
	protected bool catLanded;
	/// <summary>
	/// Set when a jump box arrives before the cat lands, so the landing starts the jump lesson
	/// instead of the slide one.
	/// </summary>
	protected bool firstJumpType;
	protected bool tutoringSlide = true;
	protected Vector3 startPos;
	
	private bool initialized;
	private bool slideTutorShown;
	private bool jumpTutorShown;
	private float gestureTicks;
	
	private int count  = 0;

	private static int INSTRUCTION_RUN = 0;
	private static int INSTRUCTION_SLIDE = 1;
	private static int INSTRUCTION_JUMP = 2;
	
	private static int GOAL_ROUND = 0;
	private static int GOAL_GAME = 1;

	public void reset() {
		catLanded = false;
		firstJumpType = false;
		// A cleared flag means its lesson counts as already shown.
		slideTutorShown = !TutorialFlags.getField(TutorialFlags.TUT_SHOW_SLIDE);
		jumpTutorShown = !TutorialFlags.getField(TutorialFlags.TUT_SHOW_JUMP);
		tutorImg.gameObject.SetActive(false);
		goalImg.gameObject.SetActive(false);
		state = TutorialState.Inactive;		
	}
	
	void Start(){
		if (!initialized){ initialize(); }
	}
	
	void FixedUpdate(){
		// Speed is checked only during run practice, while both the game and the cat are running;
		// onReachSpeed is called directly, not through an event.
		if (state == TutorialState.RunPractice && MainLogic.getInstance().GameRunning
			&& cat.IsRunning){
			if (tutoringSlide && !slideTutorShown && cat.reachSpeed(slideTriggerSpeed)){
				onReachSpeed(this, this);			
			}else if (!tutoringSlide && !jumpTutorShown && cat.reachSpeed(jumpTriggerSpeed)){
				onReachSpeed(this, this);				
			}
		}
	}
	
	
	private void initialize(){
		AdjustUI.adjust(tutorImg);
		AdjustUI.adjust(goalImg);
		slideTutorShown = !TutorialFlags.getField(TutorialFlags.TUT_SHOW_SLIDE);
		jumpTutorShown = !TutorialFlags.getField(TutorialFlags.TUT_SHOW_JUMP);
		registerEvents();
		initialized = true;
		state = TutorialState.Inactive;
		checkTurnedOn();
	}
	
	private void checkTurnedOn(){
		if (slideTutorShown && jumpTutorShown){
			// Disabling stops only FixedUpdate; the registered event handlers keep firing.
			enabled = false;
		}
	}
	
	private void registerEvents(){
		MainLogic.Events.register(EventName.KittyLanded, new EventManager.EventHandler(onKittyLanded));
		MainLogic.Events.register(EventName.FirstJumpBox, new EventManager.EventHandler(onFirstJumpBox));
		MainLogic.Events.register(EventName.KittyPreTransitionEnd, new EventManager.EventHandler(onCompleteTutor));
		MainLogic.Events.register(EventName.KittyRunBegin, new EventManager.EventHandler(onKittyRun));
		MainLogic.Events.register(EventName.KittySlideBegin, new EventManager.EventHandler(onKittySlide));
		MainLogic.Events.register(EventName.KittyJumpBegin, new EventManager.EventHandler(onKittyJump));
		MainLogic.Events.register(EventName.TutorialEnd, new EventManager.EventHandler(onTutorialEnd));
	}
	
	private void unregisterEvents(){
		MainLogic.Events.unregister(EventName.KittyLanded, new EventManager.EventHandler(onKittyLanded));
		MainLogic.Events.unregister(EventName.FirstJumpBox, new EventManager.EventHandler(onFirstJumpBox));
		MainLogic.Events.unregister(EventName.KittyPreTransitionEnd, new EventManager.EventHandler(onCompleteTutor));
		MainLogic.Events.unregister(EventName.KittyRunBegin, new EventManager.EventHandler(onKittyRun));
		MainLogic.Events.unregister(EventName.KittySlideBegin, new EventManager.EventHandler(onKittySlide));
		MainLogic.Events.unregister(EventName.KittyJumpBegin, new EventManager.EventHandler(onKittyJump));
		MainLogic.Events.unregister(EventName.TutorialEnd, new EventManager.EventHandler(onTutorialEnd));
	}
	
	#region Event Handlers
	private void onKittyLanded(object sender, object args){
		catLanded = true;
		// Example: on the first landing with slide unshown and no jump box yet, the slide lesson
		// starts; if a jump box came first and jump is unshown, the jump lesson starts.
		if ((!slideTutorShown && !firstJumpType) || (!jumpTutorShown && firstJumpType)){
			tutorImg.gameObject.SetActive(true);
			tutorImg.texture = instructions[INSTRUCTION_RUN];
			// The paw is placed at the anchor whose index MainLogic supplies.
			paw.putPaw(pawAnchors[MainLogic.getInstance().getPawAnchorIndex()]);
			paw.toggle(true);
			MainLogic.getInstance().execute(Command.PauseForTutorial);
			MainLogic.Events.trigger(EventName.RunTutorBegin, this);
			tutoringSlide = !firstJumpType;
			state = TutorialState.RunTutor;
		}
	}

	private void onFirstJumpBox(object sender, object args){
		if (!jumpTutorShown){
			// Before landing, only the flag is recorded; onKittyLanded then starts the jump
			// lesson.
			if (!catLanded){
				firstJumpType = true;
				return;
			}			
			tutorImg.gameObject.SetActive(true);
			tutorImg.texture = instructions[INSTRUCTION_RUN];
			paw.putPaw(pawAnchors[MainLogic.getInstance().getPawAnchorIndex()]);
			paw.toggle(true);
			MainLogic.getInstance().execute(Command.PauseForTutorial);
			MainLogic.Events.trigger(EventName.RunTutorBegin, this);
			tutoringSlide = false;
			state = TutorialState.RunTutor;
		}
	}
	
	/// <summary>
	/// tutoringSlide, fixed when the run lesson began, picks the slide or jump instruction and
	/// demo.
	/// </summary>
	private void onReachSpeed(object sender, object args){
		if (tutoringSlide){
			tutorImg.gameObject.SetActive(true);
			tutorImg.texture = instructions[INSTRUCTION_SLIDE];
			paw.demoSlide();
			MainLogic.getInstance().execute(Command.PauseForTutorial);
			MainLogic.Events.trigger(EventName.SlideTutorBegin, this);
			state = TutorialState.SlideTutor;
		}else{
			tutorImg.gameObject.SetActive(true);
			tutorImg.texture = instructions[INSTRUCTION_JUMP];
			paw.demoJump();
			MainLogic.getInstance().execute(Command.PauseForTutorial);
			MainLogic.Events.trigger(EventName.JumpTutorBegin, this);
			state = TutorialState.JumpTutor;
		}
	}
	
	private void onKittyRun(object sender, object args){
		// Any run, slide or jump hides the instruction, but the state advances only from the
		// matching tutor step.
		tutorImg.gameObject.SetActive(false);
		if (state == TutorialState.RunTutor){
			state = TutorialState.RunPractice;	
		}
	}
	
	private void onKittySlide(object sender, object args){
		tutorImg.gameObject.SetActive(false);
		if (state == TutorialState.SlideTutor){
			state = TutorialState.SlidePractice;	
		}
	}
	
	private void onKittyJump(object sender, object args){
		tutorImg.gameObject.SetActive(false);
		if (state == TutorialState.JumpTutor){
			state =	TutorialState.JumpPractice;
		}
	}
	
	private void onTutorialEnd(object sender, object args){
		tutorImg.gameObject.SetActive(false);
		goalImg.gameObject.SetActive(false);
		// Reports which lesson finished, based on tutoringSlide.
		if (tutoringSlide){
			MainLogic.Events.trigger(EventName.SlideTutorShown, this);
		}else{
			MainLogic.Events.trigger(EventName.JumpTutorShown, this);
		}
		state = TutorialState.Inactive;
		// Rechecks the flags so FixedUpdate stops once both lessons are marked shown.
		checkTurnedOn();
	}
	
	private void onCompleteTutor(object sender, object args){
		// The goal appears once per lesson, because marking it shown here blocks later
		// pre-transition events. RunPractice also counts, so the goal still shows if the
		// transition comes before the speed trigger.
		if ((state == TutorialState.SlidePractice || state == TutorialState.RunPractice) && tutoringSlide && !slideTutorShown){
			goalImg.gameObject.SetActive(true);
			goalImg.texture = goals[GOAL_ROUND];
			slideTutorShown = true;
			MainLogic.getInstance().execute(Command.PauseForTutorial);
			MainLogic.Events.trigger(EventName.GoalTutorBegin, this);
			state = TutorialState.ShowGoal;
		}else if ((state == TutorialState.JumpPractice || state == TutorialState.RunPractice) && !tutoringSlide && !jumpTutorShown){
			goalImg.gameObject.SetActive(true);
			// The jump lesson ends on the game goal image, the slide lesson on the round goal.
			goalImg.texture = goals[GOAL_GAME];
			jumpTutorShown = true;
			MainLogic.getInstance().execute(Command.PauseForTutorial);
			MainLogic.Events.trigger(EventName.GoalTutorBegin, this);			
			state = TutorialState.ShowGoal;
		}
	}
	#endregion
}
