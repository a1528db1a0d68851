/*
 * Runs one kitty through a physics state machine for each course. dropAt or prepare places the
 * kitty. Then beginCharge, beginRun, jump and beginSlide move it forward. FixedUpdate applies
 * force and detects stopping and death. Update turns a stop into a transition or a miss. Other
 * code learns each step through events on MainLogic.Events, and the inBox and ateFruit flags are
 * set by event handlers. initialize runs lazily from Start, setDesc or reset, so visuals, config
 * altitudes and the force ramp exist before use.
 */
using UnityEngine;

public class NeoKitty : MonoBehaviour
{
	/// <summary>
	/// Records why the kitty's run ended: FixedUpdate sets Fallen, Update sets MissBox,
	/// onHitBoxBegin sets HitBox, and reset puts it back to Alive.
	/// </summary>
	protected enum CoD
	{
		Alive,
		HitBox,
		MissBox,
		Smashed,
		Fallen
	}

	public enum State
	{
		Inactive,
		Falling,
		Standing,
		Charging,
		Running,
		Sliding,
		Jumping,
		Stopped,
		Transition,
		Done,
		PreTransition,
		Dying,
		Dead,
    }

	protected const string FRONT_COLLIDER_TAG = "FrontTrigger";
	protected const string DOWN_COLLIDER_TAG = "BottomCollider";
	protected const string EDGE_COLLIDER_TAG = "EdgeCollider";
	protected const string BOX_COLLIDER_TAG = "Box";
	/// <summary>
	/// Only collisions with this tag count as landing; OnCollisionEnter reports any other collider
	/// as a box hit.
	/// </summary>
	protected const string CAKE_TAG = "Cake";

	/// <summary>
	/// Overwritten on every Running physics step by accelerationChange, so the inspector value only
	/// matters until the first run.
	/// </summary>
	public float runForce = 10f;
	public float transitSpeed = 120f;
	public float jumpRatio = 0.5f;
	/// <summary>
	/// Speed below which a sliding or jumping kitty is stopped.
	/// </summary>
	public float stopThreshold = 0.1f;
	/// <summary>
	/// Distance past endPoint along the course axis at which runsOver reports the kitty as fallen.
	/// </summary>
	public float runsOverThreshold = 10f;

	/// <summary>
	/// accelerationChange ramps the run force from startRunForce to endRunForce over chargeTime
	/// seconds.
	/// </summary>
	public float startRunForce = 4.5f;
	public float endRunForce = 6f;
	public float chargeTime = 1f;
	public float transitTime = 1f;
	/// <summary>
	/// Seconds spent in PreTransition before Update starts moving the kitty toward endPoint.
	/// </summary>
	public float preTransitTime = 0.5f;

	// Since kitty rotates along 3 axis, the angle would be auto corrected up to 180 degrees
	public float angleAccumStep = 30f;

	/// <summary>
	/// Position that reset puts the kitty back to.
	/// </summary>
	public Vector3 startPos;
	public Vector3 regularScale;
	public Vector3 slidingScale;
	public Vector3 a;
	public TrailRenderer rainbowTrail;

	/// <summary>
	/// toggleSlidingScale swaps between the Regular and Sliding centers and radii of the front and
	/// back colliders.
	/// </summary>
	public Vector3 frontCenterRegular;
	public Vector3 frontCenterSliding;
	public float frontRadiusRegular;
	public float frontRadiusSliding;
	public Vector3 backCenterRegular;
	public Vector3 backCenterSliding;
	public float backRadiusRegular;
	public float backRadiusSliding;
	
	public SphereCollider frontCollider;
	public SphereCollider backCollider;

	public GameObject smokePrefab;
	public GameObject firePrefab;
	public GameObject batPrefab;
	public State state;

	protected CoD deathCause;

	protected KittyDesc description;
	protected KittyVisual visualControl;

	protected float startAltitude;
	/// <summary>
	/// From config; at or below this y, FixedUpdate marks the kitty Dead with cause Fallen.
	/// </summary>
	protected float deathAltitude;

	public float angleRotated;
	
	protected Vector3 tempPos;
	/// <summary>
	/// End of the current course; its y is replaced with the kitty's height just before Transition,
	/// so the move stays horizontal.
	/// </summary>
	protected Vector3 endPoint;
	protected Vector3 direction;
	/// <summary>
	/// Course axis index. Going by runsOver, 0 runs toward -x, 1 toward +z and 2 toward +x.
	/// </summary>
	protected int directIdx;

	protected bool initialized;
	protected bool isReady;
	protected bool showTail;
	/// <summary>
	/// Set by box and fruit events; either one saves the round when the kitty stops.
	/// </summary>
	protected bool inBox;
	protected bool ateFruit;

	/// <summary>
	/// Height recorded at landing; resetTransform puts the kitty 0.05 above it before the
	/// transition.
	/// </summary>
	private float landingHeight;

	private float preTransitTicks;

	private float smokeTicks;

	/// <summary>
	/// Rotation snapshot that trackRotation compares against, so turns smaller than angleAccumStep
	/// add up across steps.
	/// </summary>
	private Quaternion prevRotate;
	private Quaternion curRotate;
	private float angleBetween;
	private float prevAngle;
	private int fwdAmount;
	private int bakAmount;
	private int rotAmount;

	private GameObject smokeObj;
	private GameObject batObj;

	private int boxRemoveCount;
	/// <summary>
	/// Unit horizontal vector from the kitty toward endPoint, used during Transition.
	/// </summary>
	private Vector3 transitDirect;
	private Dratetix.ParamAnimation<float> accelerationChange;

	/// <summary>
	/// Becomes true only when the kitty lands from Falling; it is cleared by dropAt, reset and the
	/// Stopped handling.
	/// </summary>
	public bool IsReady
	{
		get
		{
			return isReady;
		}

		set
		{
			isReady = value;
		}
	}

	public bool IsIdle
	{
		get
		{
			return state == State.Standing;
		}
	}

	public bool IsRunning
	{
		get
		{
			return state == State.Running;
		}
	}

	public bool IsDying
	{
		get
		{
			return state == State.Dying;
		}
	}

	/// <summary>
	/// Spawns the kitty above the course origin at startAltitude. Movement constraints are applied
	/// only once it lands on a cake.
	/// </summary>
	public void dropAt (Course course)
	{
		rotateTowards (course);
		directIdx = course.DirectionIdx;
		tempPos = course.Origin;
		tempPos.y = startAltitude;
		transform.position = tempPos;
		endPoint = course.EndPoint;
		prevRotate = rigidbody.rotation;
		angleRotated = 0f;
		prevAngle = 0f;

		isReady = false;
		state = State.Falling;
		gameObject.SetActive (true);
	}

	/// <summary>
	/// setSkin needs visualControl, so initialize runs first if needed.
	/// </summary>
	public void setDesc (KittyDesc desc)
	{
		if (!initialized) {
			initialize ();
		}

		description = desc;
		visualControl.setSkin (desc.index);
	}

	/// <summary>
	/// Readies the kitty for a new course in place, without dropping it. Unlike dropAt, it applies
	/// constraints at once and goes straight to Standing.
	/// </summary>
	public void prepare (Course course)
	{
		rotateTowards (course);

		directIdx = course.DirectionIdx;
		setConstraints (course.DirectionIdx);

		endPoint = course.EndPoint;
		prevRotate = rigidbody.rotation;
		angleRotated = 0f;
		prevAngle = 0f;
		visualControl.setJump (false);
		inBox = false;
		ateFruit = false;
		state = State.Standing;
	}

	/// <summary>
	/// FromToRotation finds the turn from the current forward to the course direction, and Rotate
	/// adds it on top of the current rotation.
	/// </summary>
	public void rotateTowards (Course course)
	{
		direction = course.Direction;
		Quaternion rot  = Quaternion.FromToRotation (transform.forward, course.Direction);
		transform.Rotate (rot.eulerAngles);
	}

	/// <summary>
	/// Returns the kitty to its start pose, regular scale, no motion and Inactive, then hides it.
	/// Initialization comes first because accelerationChange and visualControl must exist.
	/// </summary>
	public void reset ()
	{
		if (!initialized) {
			initialize ();
		}

		boxRemoveCount = 0;
		transform.position = startPos;
		toggleSlidingScale (false);
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		accelerationChange.reset ();
		inBox = false;
		ateFruit = false;
		isReady = false;
		toggleTrail (false);
		visualControl.setJump (false);

		deathCause = CoD.Alive;
		state = State.Inactive;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Only a Standing kitty can charge; the call is ignored in any other state.
	/// </summary>
	public void beginCharge ()
	{
		if (state == State.Standing) {
			state = State.Charging;
			MainLogic.Events.trigger (Dratetix.EventName.KittyChargeBegin, this, this);
		}
	}

	/// <summary>
	/// Also accepts Standing, so a run can skip charging; KittyChargeEnd fires in both cases.
	/// </summary>
	public void beginRun ()
	{
		if (state == State.Standing || state == State.Charging) {
			state = State.Running;
			MainLogic.Events.trigger (Dratetix.EventName.KittyChargeEnd, this, this);
			MainLogic.Events.trigger (Dratetix.EventName.KittyRunBegin, this, this);
		}
	}

	/// <summary>
	/// Only a Running kitty can slide. The smaller scale and colliders stay until
	/// toggleSlidingScale(false).
	/// </summary>
	public void beginSlide ()
	{
		if (state == State.Running) {
			toggleSlidingScale (true);
			state = State.Sliding;			
			MainLogic.Events.trigger (Dratetix.EventName.KittyRunEnd, this, this);
			MainLogic.Events.trigger (Dratetix.EventName.KittySlideBegin, this, this);
		}
	}

	/// <summary>
	/// Update turns Stopped into PreTransition or a miss on the next frame.
	/// </summary>
	public void stop ()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		state = State.Stopped;
	}

	/// <summary>
	/// Moves part of the horizontal speed into a jump. With horizontal velocity (10,0,0) and
	/// jumpRatio 0.5, the velocity becomes (5,0,0) and an upward change of 10×0.5=5 is added. The
	/// vertical part is dropped before scaling, and the magnitude comes from the unscaled copy. All
	/// constraints are released so the kitty can tumble, which trackRotation counts.
	/// </summary>
	public void jump ()
	{
		if (state == State.Running) {
			Vector3 velocity = rigidbody.velocity;
			velocity.y = 0f;
			rigidbody.velocity = velocity * (1f - jumpRatio);		
			rigidbody.AddForce (Vector3.up * velocity.magnitude * jumpRatio, ForceMode.VelocityChange);
			setJumpConstraints ();
			visualControl.setJump (true);
			state = State.Jumping;
			MainLogic.Events.trigger (Dratetix.EventName.KittyRunEnd, this, this);
			MainLogic.Events.trigger (Dratetix.EventName.KittyJumpBegin, this, this);
		}
	}

	/// <summary>
	/// showTail also drives bat spawning in Update; the batcat type never turns on the rainbow
	/// trail.
	/// </summary>
	public void toggleTrail (bool turnOn)
	{
		showTail = turnOn;

		if (description.index != KittyDesc.CAT_TYPE_BATCAT) {
			rainbowTrail.enabled = turnOn;
		}
	}

	public bool reachSpeed (float speed)
	{
		return rigidbody.velocity.magnitude >= speed;
	}

	/// <summary>
	/// Stays hidden and Inactive until dropAt activates it.
	/// </summary>
	private void Start ()
	{
		if (!initialized) {
			initialize ();
		}

		state = State.Inactive;
		gameObject.SetActive (false);
	}

 	/// <summary>
 	/// Physics-rate states run only while the game is running; in FixedUpdate, Time.deltaTime is
 	/// the fixed step.
 	/// </summary>
 	private void FixedUpdate ()
	{
		if (MainLogic.getInstance ().GameRunning) {
			switch (state) {
   			case State.Running:
				runForce = accelerationChange.progress (Time.deltaTime);
				// An impulse is added on every physics step, so speed keeps growing while the
				// force ramps up.
				rigidbody.AddForce (direction * runForce, ForceMode.Impulse);					
				break;
			case State.Sliding:
				trackRotation ();
				smokeTrail (Time.deltaTime);

				if (rigidbody.velocity.magnitude < stopThreshold || rigidbody.IsSleeping ()) {
					stop ();
				}

				break;
			case State.Jumping:
				trackRotation ();

				if (rigidbody.velocity.magnitude < stopThreshold || rigidbody.IsSleeping ()) {
					stop ();
				}

				break;
			case State.Transition:
				// The step is capped at the remaining distance so it can't overshoot. For example,
				// at transitSpeed 120 and a 0.02 s step the kitty moves 2.4 units.
				transform.Translate (transitDirect * Mathf.Min (transitSpeed * Time.deltaTime, Vector3.Distance (transform.position, endPoint)), Space.World);
				
				// When within 0.5 units, the kitty snaps to endPoint one unit higher and gets
				// physics back, so it can settle.
				if (Vector3.Distance (transform.position, endPoint) < 0.5f) {
					tempPos = endPoint;
					tempPos.y = transform.position.y + 1f;
					transform.position = tempPos;
					rigidbody.isKinematic = false;
					state = State.Done;

					MainLogic.Events.trigger (Dratetix.EventName.KittyTransitionEnd, this, this);
				}

				break;
			}

			// Checked in every state but Dead, so KittyFallen fires once per death.
			if (state != State.Dead) {
				if (transform.position.y <= deathAltitude || runsOver ()) {
					state = State.Dead;
					deathCause = CoD.Fallen;
					MainLogic.Events.trigger (Dratetix.EventName.KittyFallen, this, this);
				}
			}
		}
	}

	private void Update ()
	{
		if (MainLogic.getInstance ().GameRunning) {

			// A bat object is spawned on every frame while the trail is shown.
			if (showTail && description.index == KittyDesc.CAT_TYPE_BATCAT) {
				batTrail (Time.deltaTime);
			}
			
			switch (state) {
			case State.Stopped:
				isReady = false;
				accelerationChange.reset ();

				// Either reaching the box or eating fruit counts as success.
				if (inBox || ateFruit) {
					state = State.PreTransition;
					preTransitTicks = 0f;
					MainLogic.Events.trigger (Dratetix.EventName.KittyPreTransitionBegin, this, this);
				} else {
					state = State.Dead;
					deathCause = CoD.MissBox;
					MainLogic.Events.trigger (Dratetix.EventName.KittyMissBox, this, this);
				}
				
				break;
			case State.PreTransition:
				preTransitTicks += Time.deltaTime;
				
				// Order matters here: motion is zeroed and the regular scale restored before the
				// rigidbody turns kinematic, and endPoint.y is matched to the current height so
				// transitDirect has no vertical part.
				if (preTransitTicks >= preTransitTime) {
					MainLogic.Events.trigger (Dratetix.EventName.KittyPreTransitionEnd, this, this);
					state = State.Transition;
					resetRigid ();
					toggleSlidingScale (false);
					resetTransform ();
					rigidbody.isKinematic = true;
					endPoint.y = transform.position.y;
					transitDirect = endPoint - transform.position;
					transitDirect.Normalize ();
					MainLogic.Events.trigger (Dratetix.EventName.KittyTransitionBegin, this, this);
				}

				break;
			}
		}
	}

	/// <summary>
	/// Landing on a cake from Falling locks the kitty to its course and marks it ready. Landing
	/// from Jumping first sets Running so beginSlide's guard passes.
	/// </summary>
	private void OnCollisionEnter (Collision other)
	{
		switch (other.collider.tag) {
		case CAKE_TAG:

			switch (state) {
			case State.Falling:
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				setConstraints (directIdx);
				landingHeight = transform.position.y;
				state = State.Standing;
				isReady = true;
				MainLogic.Events.trigger (Dratetix.EventName.KittyLanded, this, this);

				break;
			case State.Jumping:
				state = State.Running;
				beginSlide ();

				MainLogic.Events.trigger (Dratetix.EventName.KittyLandOnCake, this, this);

				break;
			case State.PreTransition:
				break;
			}

			break;
		default:
			MainLogic.Events.trigger (Dratetix.EventName.KittyHitBoxBegin, this, other.collider.gameObject);

			break;
		}
	}

	/// <summary>
	/// visualControl is set before anything else because later calls such as setDesc use it. Events
	/// are registered once, since callers skip this method after initialized is set.
	/// </summary>
	private void initialize ()
	{
		visualControl = gameObject.GetComponent<KittyVisual> ();
		visualControl.initialize ();
		startAltitude = MainLogic.getInstance ().config.kittyStartAltitude;
		deathAltitude = MainLogic.getInstance ().config.gameOverAltitude;
		accelerationChange = new Dratetix.ParamAnimation<float> (startRunForce, endRunForce, chargeTime, new Dratetix.LinearFloatAnimator ());
		isReady = false;
		inBox = false;
		ateFruit = false;
		registerEvents ();

		initialized = true;
	}

	private void registerEvents ()
	{
		MainLogic.Events.register (Dratetix.EventName.KittyEatFruit, onEatFruit);
		MainLogic.Events.register (Dratetix.EventName.BoxBumpedEnd, onHitBoxEnd);
		MainLogic.Events.register (Dratetix.EventName.KittySlideIntoBox, onEnterBox);
		MainLogic.Events.register (Dratetix.EventName.KittyFallIntoBox, onFallIntoBox);
	}

	/// <summary>
	/// Courses 0 and 2 run along x, so z is frozen; course 1 freezes x. All rotation is locked so
	/// the kitty runs upright. Any other index leaves the constraints unchanged.
	/// </summary>
	private void setConstraints (int directId)
	{
		switch (directId) {
		case 0:
		case 2:
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			break;
		case 1:
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			break;
		}
	}

	private void setJumpConstraints ()
	{
		rigidbody.constraints = RigidbodyConstraints.None;
	}

	private void resetTransform ()
	{
		transform.localRotation = Quaternion.identity;
		Quaternion rot  = Quaternion.FromToRotation (transform.forward, direction);
		transform.Rotate (rot.eulerAngles);

		tempPos = transform.position;
		tempPos.y = landingHeight + 0.05f;
		
		transform.position = tempPos;
	}

	/// <summary>
	/// Clears velocity and spin so the kitty is still when it becomes kinematic.
	/// </summary>
	private void resetRigid ()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.rotation = Quaternion.identity;
		rigidbody.rotation = Quaternion.Euler (direction);
	}

	private void toggleSlidingScale (bool isSliding)
	{
		if (isSliding) {
			transform.localScale = slidingScale;
			frontCollider.center = frontCenterSliding;
			frontCollider.radius = frontRadiusSliding;
			backCollider.center = backCenterSliding;
			backCollider.radius = backRadiusSliding;
		} else {
			transform.localScale = regularScale;
			frontCollider.center = frontCenterRegular;
			frontCollider.radius = frontRadiusRegular;
			backCollider.center = backCenterRegular;
			backCollider.radius = backRadiusRegular;
		}
	}

	/// <summary>
	/// Course 2 with endPoint.x 50 and a threshold of 10 counts as fallen once x &gt; 60. Unknown
	/// indices never count.
	/// </summary>
	private bool runsOver ()
	{
		switch (directIdx) {
		case 0:
			return transform.position.x < endPoint.x - runsOverThreshold;
		case 1:
			return transform.position.z > endPoint.z + runsOverThreshold;
		case 2:
			return transform.position.x > endPoint.x + runsOverThreshold;
		}

		return false;
	}

	/// <summary>
	/// Picks the angularVelocity component for the spin axis: z for courses along x and x for
	/// course 1.
	/// </summary>
	private int getAngleIndex (int directIdx)
	{
		switch (directIdx) {
		case 0:
		case 2:
			return 2;
		case 1:
			return 0;
		}

		return 0;
	}

	/// <summary>
	/// Once the angle from the snapshot reaches angleAccumStep, the whole degrees are reported as
	/// forward or backward spin, and the snapshot moves on. For example, a step of 30 with 34.7°
	/// turned reports 34. Course 2 flips the sign test because it runs toward +x.
	/// </summary>
	private void trackRotation ()
	{
		curRotate = rigidbody.rotation;
		angleBetween = Quaternion.Angle (prevRotate, curRotate);
		
		if (angleBetween >= angleAccumStep) {
			prevRotate = curRotate;
			fwdAmount = 0;
			bakAmount = 0;
			rotAmount = (int)angleBetween;
			
			switch (directIdx) {
			case 0:
				if (rigidbody.angularVelocity [getAngleIndex (directIdx)] > 0f) {
					fwdAmount = rotAmount;
				} else {
					bakAmount = rotAmount;
				}
				
				break;
			case 1:
				if (rigidbody.angularVelocity [getAngleIndex (directIdx)] > 0f) {
					fwdAmount = rotAmount;
				} else {
					bakAmount = rotAmount;
				}
				
				break;
			case 2:
				if (rigidbody.angularVelocity [getAngleIndex (directIdx)] < 0f) {
					fwdAmount = rotAmount;
				} else {
					bakAmount = rotAmount;
				}
				
				break;
			}

			if (fwdAmount > 0) {
				MainLogic.Events.trigger (Dratetix.EventName.KittyRotateFwdAngles, this, fwdAmount);
			}

			if (bakAmount > 0) {
				MainLogic.Events.trigger (Dratetix.EventName.KittyRotateBakAngles, this, bakAmount);
			}
		}
	}

	/// <summary>
	/// Spawns smoke every 0.03 s, or fire for the batcat. The timer is checked before it is
	/// incremented, so the first call from zero spawns nothing.
	/// </summary>
	private void smokeTrail (float deltaTime)
	{
		if (smokeTicks >= 0.03f) {
			smokeTicks = 0f;

			if (description.index != KittyDesc.CAT_TYPE_BATCAT) {
				smokeObj = Instantiate (smokePrefab, transform.position - Vector3.forward, Quaternion.identity) as GameObject;
			} else {
				smokeObj = Instantiate (firePrefab, transform.position + Vector3.up * 0.5f, transform.rotation) as GameObject;
				smokeObj.transform.Rotate (-90f, 90f, 0f);
			}
		}

		smokeTicks += deltaTime;
	}

	private void batTrail (float deltaTime)
	{
		batObj = Instantiate (batPrefab, transform.position + Vector3.up * 1.5f, transform.rotation) as GameObject;
		batObj.transform.Rotate (180f, 0f, 0f);
	}

	private void onEatFruit (object sender, object args)
	{
		// The args of KittyEatFruit must be a Fruit, and the fruit is passed on for combo
		// counting.
		Fruit fruit = (Fruit)args;
		ateFruit = true;
		MainLogic.Events.trigger (Dratetix.EventName.GainScore, this, MainLogic.computeScore (false, true));
		MainLogic.Events.trigger (Dratetix.EventName.GainCombo, this, fruit);
	}

	private void onHitBoxBegin (object sender, object args)
	{
		stop ();
		state = State.Dying;
		deathCause = CoD.HitBox;
	}

	/// <summary>
	/// Passes the bumped box's sender on with KittyHitBoxEnd.
	/// </summary>
	private void onHitBoxEnd (object sender, object args)
	{
		state = State.Dead;
		MainLogic.Events.trigger (Dratetix.EventName.KittyHitBoxEnd, this, sender);
	}

	/// <summary>
	/// A slide and a fall into the box score the same way.
	/// </summary>
	private void onEnterBox (object sender, object args)
	{
		inBox = true;
		MainLogic.Events.trigger (Dratetix.EventName.GainScore, this, MainLogic.computeScore (true, false));
	}

	private void onFallIntoBox (object sender, object args)
	{
		inBox = true;
		MainLogic.Events.trigger (Dratetix.EventName.GainScore, this, MainLogic.computeScore (true, false));
	}
}
