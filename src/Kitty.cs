/*
 * Runs one player cat through a round as a state machine on top of DroppableObject's physics
 * hooks. dropAt makes it fall until onFallEnd sets Standing, or prepare sets Standing directly;
 * beginCharge, beginRun and beginSlide then advance it. While running or sliding, detectCollision
 * casts a forward ray to eat fruit, enter a box or die against one, and updateVelocity switches to
 * Stopped when forward motion ends. Update then scores and moves the cat to the course end point,
 * or records a miss. Every change is announced through MainLogic.Events, and box events can end
 * the cat from outside.
 */
using UnityEngine;

using Dratetix;

public class Kitty : DroppableObject
{
	public float runForce = 10f;
	public float runEnergy = 0f;

	/// <summary>
	/// Negative forward accelerations: sliding decelerates at 5 and inside a box at 10, so a box
	/// halts the cat sooner.
	/// </summary>
	public float slideResist = -5f;
	public float boxResist = -10f;
	/// <summary>
	/// Caps the walk to the end point and sets how long Transition lasts; preTransitTime is the
	/// pause before it.
	/// </summary>
	public float transitTime = 1f;
	public float preTransitTime = 0.5f;

	public float startRunForce = 4.5f;
	public float endRunForce = 6f;
	public float chargeTime = 1f;

	public float maxEnergy = 20f;
	public float chargeRate = 10f;

	public string boxTag = "Box";
	public string fruitTag = "Fruit";

	public Transform forwardAnchor;

	/// <summary>
	/// Layer mask for the forward ray in hitSomething, kept apart from the base layerMask taken
	/// from raycastLayer.
	/// </summary>
	private int forwardLayers = 1536;

	public Vector3 startPos;
	public Vector3 regularScale;
	public Vector3 slidingScale;

	public bool isGhost = false;

	protected State state;

    protected enum State
    {
        Inactive,
        Falling,
        Standing,
        Charging,
        Running,
        Sliding,
        Stopped,
        Transition,
        Done,
        PreTransition,
        Dying, 
        Dead,
    }

    protected enum CoD
    {
        Alive,
        HitBox,
        MissBox,
        Smashed,
        Fallen,
    }

	protected CoD deathCause;

	protected KittyDesc description;
	protected KittyVisual visualControl;
	protected Course currentCourse;

	protected virtual int raycastLayer {
		get { return 1792; }
	}

	protected Box slidingBox;
	protected float startAltitude;
	protected float deathAltitude;
	protected Vector3 tempPos;

	protected bool initialized = false;
	protected bool isReady = false;
	/// <summary>
	/// Set on sliding into a resting box and not cleared on leaving it, so a cat that slides
	/// through still scores the box when it stops.
	/// </summary>
	protected bool inBox = false;
	protected bool ateFruit = false;

	private Ray forwardRay = new Ray();
	private float forwardDist = 0f;
	private RaycastHit forwardInfo;
	private string forwardTag;
	private bool hitFlag = false;

	private ParamAnimation<Vector3> transitAnim;
	private ParamAnimation<float> accelerateChange;

	private float transitTicks = 0f;
	private float preTransitTicks = 0f;

    #region Public API
    public bool IsReady
    {
        get { return isReady; }
    }

	/// <summary>
	/// Places the cat at the course origin, raised to the configured start altitude, with gravity
	/// on; it stays not ready until onFallEnd reports landing.
	/// </summary>
	public void dropAt(Course course)
	{
		currentCourse = course;
		rotateTowards(course);

		tempPos = currentCourse.Origin;
		tempPos.y = startAltitude;
		transform.position = tempPos;
		acceleration.y = gravity;
		
		isReady = false;
		state = State.Falling;
		this.gameObject.SetActive(true);
	}

	public void setDesc(KittyDesc desc)
	{
		if (!initialized) {
			initialize();
		}

		description = desc;
		visualControl.setSkin(desc.index);
	}

	public void prepare(Course course)
	{
		currentCourse = course;
		rotateTowards(course);

		inBox = false;
		ateFruit = false;

		isReady = true;
		state = State.Standing;
	}

	public void rotateTowards(Course course)
	{
		Quaternion q = Quaternion.FromToRotation(
			transform.forward, course.Direction);
		
		transform.Rotate(q.eulerAngles);
	}

	/// <summary>
	/// Zeroes acceleration too, gravity included; the box-hit paths call it and then overwrite
	/// Stopped with Dying.
	/// </summary>
	public void stop()
	{
		velocity = Vector3.zero;
		acceleration = Vector3.zero;
		transform.localScale = regularScale;
		state = State.Stopped;
	}

	/// <summary>
	/// Returns the cat to its idle start pose and hides it; the lazy initialize makes reset valid
	/// as the very first call.
	/// </summary>
	public void reset()
	{
		if (!initialized) {
			initialize();
		}

		transform.position = startPos;
		transform.localScale = regularScale;

		currentCourse = null;
		slidingBox = null;

		velocity = Vector3.zero;
		acceleration = Vector3.zero;

		inBox = false;
		ateFruit = false;

		isReady = false;
		hitFlag = false;

		deathCause = CoD.Alive;
		state = State.Inactive;
		this.gameObject.SetActive(false);
	}

	public void beginCharge()
	{
		if (state == State.Standing) {
			state = State.Charging;

			MainLogic.Events.trigger(EventName.KittyChargeBegin, this, this);
		}
	}

	/// <summary>
	/// KittyChargeEnd fires even when no charge began, so listeners see it before every
	/// KittyRunBegin.
	/// </summary>
	public void beginRun()
	{
		if (state == State.Standing ||
		    state == State.Charging) {
			acceleration = Vector3.forward * runForce;
			state = State.Running;

			MainLogic.Events.trigger(EventName.KittyChargeEnd, this, this);
			MainLogic.Events.trigger(EventName.KittyRunBegin, this, this);
		}
	}
    #endregion

	public void beginSlide()
	{
		if (state == State.Running) {
			acceleration = Vector3.forward * slideResist;

			transform.localScale = slidingScale;

			state = State.Sliding;
			isReady = false;

			MainLogic.Events.trigger(EventName.KittyRunEnd, this, this);
			MainLogic.Events.trigger(EventName.KittySlideBegin, this, this);
		}
	}
    #region Protected Method
	protected override void handleStart()
	{
		if (!initialized) {
			initialize();
		}

		velocity = Vector3.zero;
		acceleration.y = gravity;

		isOnGround = false;
		state = State.Inactive;

		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Checked after the base step updates velocity, so hasStopped compares this step's velocity
	/// with oldVelocity.
	/// </summary>
	protected override void updateVelocity()
	{
		base.updateVelocity();

		if (hasStopped()) {
			this.stop();
		}
	}

	protected override void detectCollision()
	{
		base.detectCollision();

		if (state == State.Running) {
			if (hitSomething()) {
				if (forwardTag == boxTag) {
					// Moves the cat up to the hit point less HIT_OFFSET, so it ends the step just
					// outside the box instead of inside it.
					transform.Translate(Vector3.forward * (forwardInfo.distance - DroppableObject.HIT_OFFSET));
					
					this.stop();
					
					state = State.Dying;
					deathCause = CoD.HitBox;

					MainLogic.Events.trigger(EventName.KittyHitBoxBegin, this, forwardInfo.collider.gameObject.GetComponent<Box>());
				}
				else if (forwardTag == fruitTag) {
					this.getFruit();
				}
			}
		}
		else if (state == State.Sliding) {
			// Cast on every sliding step and before the exit check below, so a box left this step
			// can be replaced by one hit in the same step.
			hitFlag = this.hitSomething();

			if (slidingBox != null && !slidingBox.contains(this, currentCourse.DirectionIdx)) {
				acceleration = Vector3.forward * slideResist;
				
				MainLogic.Events.trigger(EventName.KittySlideThroughBox, this, slidingBox);

				slidingBox = null;
			}

			if (hitFlag) {
				if (forwardTag == fruitTag) {
					this.getFruit();
				}

				// Only one box is tracked at a time; a second box is ignored until the first is
				// left.
				if (slidingBox == null && forwardTag == boxTag) {
					slidingBox = forwardInfo.collider.gameObject.GetComponent<Box>();
					
					// A box with IsJumping set cannot be entered, so the cat is stopped against it
					// as in the running case.
					if (!slidingBox.IsJumping) {
						inBox = true;
						
						acceleration = Vector3.forward * boxResist;
						
						MainLogic.Events.trigger(EventName.KittySlideIntoBox, this, slidingBox);
					}
					else {
						transform.Translate(Vector3.forward * (forwardInfo.distance - DroppableObject.HIT_OFFSET));
						
						this.stop();
						
						state = State.Dying;
						deathCause = CoD.HitBox;

                        MainLogic.Events.trigger(EventName.KittyHitBoxBegin, this, slidingBox);
					}
				}
			}
		}
	}

	protected override void move()
	{
		base.move();

		// The Dead guard makes KittyFallen fire once even if the cat keeps falling.
		if (state != State.Dead) {
			if (this.transform.position.y <= deathAltitude) {
				this.state = State.Dead;
				deathCause = CoD.Fallen;

				MainLogic.Events.trigger(EventName.KittyFallen, this, this);
			}
		}
	}

	protected override void onFallBegin()
	{
		state = State.Falling;
		acceleration.x = 0;
		acceleration.z = 0;

		MainLogic.Events.trigger(EventName.KittyFall, this, this);
	}

	protected override void onFallEnd()
	{
		visualControl.playLandingAnim();
		state = State.Standing;
		isReady = true;
	}
    #endregion

	#region Monobehavior
	private void Update()
	{
		if (MainLogic.getInstance().GameRunning) {
			if (state == State.Charging) {
				runEnergy += chargeRate * Time.deltaTime;

				// With chargeRate 10 and maxEnergy 20, the cap is reached after 2 seconds of
				// charging.
				if (runEnergy > maxEnergy) {
					runEnergy = maxEnergy;
				}
			}
			else if (state == State.Stopped) {
				isReady = false;

				// Decided once: both branches leave Stopped, so this runs for a single frame.
				if (inBox || ateFruit) {
					// The walk starts from wherever the cat stopped, and the score is computed
					// from the box and fruit flags.
					transitAnim.reset(this.transform.position, currentCourse.EndPoint, computeTransitTime());

					transitTicks = 0f;
					state = State.PreTransition;
					preTransitTicks = 0f;

					MainLogic.Events.trigger(EventName.GainScore, this, MainLogic.computeScore(inBox, ateFruit));
					MainLogic.Events.trigger(EventName.KittyPreTransitionBegin, this, this);
					
					slidingBox = null;
				}
				else {
					this.state = State.Dead;
					deathCause = CoD.MissBox;
					
					MainLogic.Events.trigger(EventName.KittyMissBox, this, this);
				}
			}
			else if (state == State.PreTransition) {
				preTransitTicks += Time.deltaTime;
				
				if (preTransitTicks >= preTransitTime) {
					state = State.Transition;

					MainLogic.Events.trigger(EventName.KittyPreTransitionEnd, this, this);
					MainLogic.Events.trigger(EventName.KittyTransitionBegin, this, this);
				}
			}
			else if (state == State.Transition) {
				tempPos = transitAnim.progress(Time.deltaTime);
				tempPos.y = transform.position.y;
				transform.position = tempPos;
				
				transitTicks += Time.deltaTime;
				
				if (transitTicks >= transitTime) {
					state = State.Done;
					
					// Snaps to the exact end point, since Transition lasts the full transitTime
					// while the walk may be shorter.
					tempPos = currentCourse.EndPoint;
					tempPos.y = transform.position.y;
					transform.position = tempPos;
					
					MainLogic.Events.trigger(EventName.KittyTransitionEnd, this, this);
				}
			}
		}
	}
	#endregion

	private void initialize()
	{
		visualControl = this.gameObject.GetComponent<KittyVisual>();
		visualControl.initialize();

		layerMask = this.raycastLayer;

		velocity = Vector3.zero;
		acceleration.y = gravity;

		forwardRay = new Ray(Vector3.zero, Vector3.zero);

		startAltitude = MainLogic.getInstance().config.kittyStartAltitude;
		this.deathAltitude = MainLogic.getInstance().config.gameOverAltitude;

		isReady = false;
		inBox = false;
		ateFruit = false;
		hitFlag = false;

		transitAnim = new ParamAnimation<Vector3>(Vector3.zero, 
		                                          Vector3.one, 
		                                          transitTime, 
		                                          new LinearVector3Animator());

		accelerateChange = new ParamAnimation<float>(startRunForce, 
		                                             endRunForce, 
		                                             chargeTime, 
		                                             new LinearFloatAnimator());

        // Runs once per cat because initialize is guarded by initialized, so handlers are not
        // registered twice.
        this.registerEvents();
        
		initialized = true;
	}

	private void registerEvents()
	{
		MainLogic.Events.register(EventName.BoxBumpedEnd, onBumpedEnd);
        MainLogic.Events.register(EventName.BoxCrashKittyBegin, onSmashBegin);
        MainLogic.Events.register(EventName.BoxCrashKittyEnd, onSmashEnd);
	}

	private bool hitSomething()
	{
		if (Mathf.Approximately(velocity.sqrMagnitude, 0f)) {
			return false;
		}

		forwardRay.origin = forwardAnchor.position;
		forwardRay.direction = currentCourse.Direction;
		
		// The ray reaches only as far as the cat moves this frame: at speed 6 and a 0.02 s frame,
		// 0.12 units.
		forwardDist = velocity.magnitude * Time.deltaTime;
		
		Debug.DrawRay(forwardRay.origin, forwardRay.direction);
		
		forwardTag = "unknown";
		
		if (Physics.Raycast(forwardRay, out forwardInfo,  forwardDist, forwardLayers)) {
			forwardTag = forwardInfo.collider.tag;
			
			return true;
		}

		return false;
	}

	private void getFruit()
	{
		Fruit f = forwardInfo.collider.gameObject.GetComponent<Fruit>();
		ateFruit = true;
		
		MainLogic.Events.trigger(EventName.KittyEatFruit, this, f);
        MainLogic.Events.trigger(EventName.GainCombo, this, f);
	}

	private bool hasStopped()
	{
        // True when forward speed changes sign, or reaches zero from positive, while running or
        // sliding. For example, oldVelocity.z 0.3 and velocity.z -0.1 give a negative product, so
        // the cat counts as stopped.
        return ((state == State.Running || state == State.Sliding) &&
		        (velocity.z * oldVelocity.z < 0 ||
		 		(oldVelocity.z > 0 && Mathf.Approximately(velocity.z, 0f))));
	}

	private float computeTransitTime()
	{
		float dist = 0;
		// Indices 0 and 2 measure along x and 1 along z; any other index gives distance 0 and an
		// instant walk.
		switch (currentCourse.DirectionIdx) {
		case 0:
		case 2:
			dist = Mathf.Abs(currentCourse.EndPoint.x - this.transform.position.x);
			break;
		case 1:
			dist = Mathf.Abs(currentCourse.EndPoint.z - this.transform.position.z);
			break;
		}

		// Scales transitTime by the share of a cake width still to cover: if cakeWidth is 3, a
		// distance of 1.5 gives half of transitTime, and anything beyond a full width clamps to 1.
		float portion = Mathf.Clamp(dist / MainLogic.getInstance().config.cakeWidth, 0f, 1f);

		return portion * transitTime;
	}

	/// <summary>
	/// Ends the box-hit death begun in detectCollision and relays the sending box with
	/// KittyHitBoxEnd.
	/// </summary>
	private void onBumpedEnd(object sender, object args)
	{
		state = State.Dead;

		MainLogic.Events.trigger(EventName.KittyHitBoxEnd, this, sender);
	}

    private void onSmashBegin(object sender, object args)
    {
        state = State.Dying;

        deathCause = CoD.Smashed;

        // Freezes the cat in place while the smash plays out; onSmashEnd then marks it Dead.
        velocity = Vector3.zero;
        acceleration = Vector3.zero;
    }

    private void onSmashEnd(object sender, object args)
    {
        state = State.Dead;
    }
}
