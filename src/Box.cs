/*
 * Drives one pooled box through a state machine. The box falls onto the course and then stands,
 * slides when the kitty pushes it, hops if it is winged, or plays a crash. The pool calls
 * postCreation, and then reset parks the box as Inactive. decideType or setType picks its skin,
 * setStartPos places it, and drop activates it as Falling. Landing returns it to Standing. Event
 * handlers, registered during the first reset, switch it into Sliding or HitBox, but only for an
 * event whose Box argument carries this box's id.
 */
using UnityEngine;

using Dratetix;


public class Box : DroppableObject, ICachable
{
	public int id;
	public Animator boxAnim;
	public Animator[] wingAnims;
	public GameObject wingsGroup;
	public GameObject modelObj;
	/// <summary>
	/// Z acceleration set while sliding. A negative value slows the box down.
	/// </summary>
	public float slideResist = -10.0f;
	/// <summary>
	/// Scales the kitty's boxResist into the sliding boost: boost = -boxResist * energyRatio.
	/// </summary>
	public float energyRatio = 0.5f;

	public float jumpForce = 20.0f;
	public float flyAwaySpeed = 20.0f;

	/// <summary>
	/// Used with backThreshold by contains as the allowed offset of the kitty ahead of the box
	/// along the tested axis.
	/// </summary>
	public float frontThreshold = 3.0f;
	public float backThreshold = 1.8f;

	public State state;
	public BoxDesc.BoxType type;


	// child classes should rewrite this one
	protected virtual int raycastLayer {
		// Copied into layerMask during initialize.
		get {return 2304; }
	}

	protected Kitty kitty;

	/// <summary>
	/// Seconds accumulated while a winged box stands; cleared at each hop.
	/// </summary>
	private float jumpTicks = 0.0f;
	protected float startAltitude;
	protected float boost;
	protected float jumpInterval;

	protected bool initialized = false;
	protected bool winged = false;

	private float testTicks = 0.0f;


	private float testValue;
    
	protected Vector3 tempPos;


	#region lifeCycle

	void Update()
	{
		switch (state)
		{
		case State.Standing:
			if (winged)
			{
				// With jumpInterval 1.5, the box hops on the first frame at which the summed
				// deltaTime reaches 1.5. The counter then restarts at zero and drops the
				// overshoot.
				jumpTicks += Time.deltaTime;
				if (jumpTicks >= jumpInterval)
				{
					jumpTicks = 0.0f;
					jump();
				}
			}

			break;

		case State.HitBox:
			// Leaves HitBox on the first frame when the base animator layer is not mid-transition.
			if (!boxAnim.IsInTransition(0))
			{
				state = State.Standing;
				MainLogic.Events.trigger(EventName.BoxBumpedEnd, this, this);
			}
			break;

		case State.SmashKitty:
			// The state is not changed here, so the end event is raised on every such frame until
			// something else changes the state.
			if (!boxAnim.IsInTransition(0))
			{
				MainLogic.Events.trigger(EventName.BoxCrashKittyEnd, this, this);
			}
			break;
		}
	}


	protected override void handleStart()
	{
		velocity = Vector3.zero;
		acceleration.y = gravity;
		isOnGround = false;
	}

	#endregion


	protected override void updateVelocity ()
	{
		base.updateVelocity();

		// A sliding box that is slower than its kitty gains boost per second. With z 2, kitty 5,
		// boost 10 and dt 0.1, z becomes 3. Later frames clamp it at 5 and clear the boost.
		if (state == State.Sliding && kitty != null && velocity.z < kitty.velocity.z)
		{
			velocity.z += boost * Time.deltaTime;
			if (velocity.z >= kitty.velocity.z)
			{
				velocity.z = kitty.velocity.z;
				boost = 0.0f;
			}
		}

		// Once the slide stops, the z motion is cleared and the box stands again.
		if (hasStopped())
		{
			velocity.z = 0.0f;
			acceleration.z = 0.0f;
			state = State.Standing;
		}
	}


	protected static readonly string cakeTag = "Cake";
    protected static readonly string kittyTag = "Kitty";

	protected override void onFallEnd ()
	{
		// touch the ground
		boxAnim.Play("touchGround");

		// A box that lands during HitBox keeps its crash state.
		if (state != State.HitBox)
		{
			state = State.Standing;

			if (hitTag == cakeTag)
			{
				// someone stepped on it
				MainLogic.Events.trigger(EventName.BoxReady, this, id);
			}
			else if (hitTag == kittyTag)
			{
				// pop up a bit if the kitty is stepping on it
				jump();
			}
		}
	}


	/// <summary>
	/// Runs once, from the first reset, so the handlers are registered only once.
	/// </summary>
	private void initialize()
	{
		layerMask = raycastLayer;

		velocity = Vector3.zero;
		acceleration.y = gravity;
        
		startAltitude = MainLogic.getInstance().config.fruitStartAltitude;

		registerEvents();

		initialized = true;
	}


	private void registerEvents()
	{
		MainLogic.Events.register(EventName.KittySlideIntoBox, new EventManager.EventHandler(beginSliding));
		MainLogic.Events.register(EventName.KittySlideThroughBox, new EventManager.EventHandler(endSliding));
		MainLogic.Events.register(EventName.KittyHitBoxBegin, new EventManager.EventHandler(onHitBoxBegin));
	}


	private bool hasStopped()
	{
		// Stopped means the z velocity changed sign between frames, for example from 0.3 to -0.2
		// (product below zero), or fell from a positive value to about zero.
		return state == State.Sliding && 
		       (velocity.z * oldVelocity.z < 0.0f || 
		 (oldVelocity.z > 0.0f && Mathf.Approximately(velocity.z, 0.0f)));
	}


	private void beginSliding(object sender, object args)
	{
		// Boxes that are parked, falling or hopping ignore a slide start. The sender must be a
		// Kitty.
		if (state != State.Inactive &&
		    state != State.Falling &&
		    state != State.Jumping &&
		    ((Box)args).id == id)
		{
			state = State.Sliding;
			kitty = (Kitty)sender;
			winged = false;
			// With boxResist -20 and energyRatio 0.5, the boost is 10.
			boost = -kitty.boxResist * energyRatio;
			acceleration.z = slideResist;
		}
	}


	private void endSliding(object sender, object args)
	{
		if (state != State.Inactive &&
		    ((Box)args).id == id)
		{
			kitty = null;

			boost = 0.0f;
			// Clears gravity as well, so the box stays put until something restores acceleration.
			acceleration = Vector3.zero;
			velocity = Vector3.zero;

			state = State.Standing;
		}
	}


	private void onHitBoxBegin(object sender, object args)
	{
		if (state != State.Inactive &&
		    ((Box)args).id == id)
		{
			state = State.HitBox;

			velocity = Vector3.zero;
			acceleration = Vector3.zero;

			boxAnim.Play("Crash");
		}
	}


	#region ICachable implementation
	
	public bool IsActive {
		get {return state != State.Inactive;}
	}


	public bool IsJumping {
		get { return state == State.Jumping; }
	}


	public void setActive(bool active)
	{
		if (!active)
		{
			reset();
		}
	}


	/// <summary>
	/// Calls initialize on the first use. The Inactive state makes all three event handlers ignore
	/// the box.
	/// </summary>
	public void reset()
	{
		if (!initialized)
		{
			initialize();
		}

		kitty = null;
		id = -1;
        
        velocity = Vector3.zero;
		acceleration = Vector3.zero;
		acceleration.y = gravity;

		boost = 0.0f;
			
		jumpTicks = 0.0f;

		winged = false;

		state = State.Inactive;

		gameObject.SetActive(false);
	}

	
	public void postCreation()
	{
		state = State.Created;
	}
	
	#endregion


	public void setStartPos(Vector3 pos)
	{
		tempPos = pos;
		// Height comes from startAltitude, which is read in initialize, so reset must run before
		// this.
		tempPos.y = startAltitude;
		transform.position = tempPos;
	}


	public void setRotation(Course course)
	{
		// Turns the box from its current forward axis toward course.Direction.
		Quaternion quad = Quaternion.FromToRotation(transform.forward, course.Direction);
		transform.Rotate(quad.eulerAngles);
	}


	public void drop()
	{
		state = Box.State.Falling;
		
		velocity = Vector3.zero;
		acceleration.y = gravity;
		
		gameObject.SetActive(true);
	}


	public void jump()
	{
		boxAnim.Play("touchGround");
		
		wingAnims[0].Play("Flapping");
		wingAnims[1].Play("Flapping");
		
		state = Box.State.Jumping;
		
		// Sets a purely vertical velocity, which also clears any x or z speed. wingAnims needs at
		// least two entries.
		velocity = Vector3.up * jumpForce;
		acceleration.y = gravity;
	}


	public void flyAway()
	{
		boxAnim.Play("touchGround");
		
		wingAnims[0].Play("Flapping");
		wingAnims[1].Play("Flapping");
		
		state = Box.State.FlyAway;
		
		velocity = Vector3.up * flyAwaySpeed;
		// Gravity is kept, so the rise slows under acceleration.y.
		acceleration.z = 0.0f;
	}


	public void decideType()
	{
		// Random.value lies in [0,1]. With a probability of 0.3, values up to 0.3 make the box
		// winged (skin 1); others make it plain (skin 0).
		winged = (Random.value <= MainLogic.getInstance().getWingedProb());
		if (winged)
		{
			jumpInterval = MainLogic.getInstance().getJumpInterval();
			
			modelObj.renderer.material.mainTexture = MainLogic.getInstance().getBoxSkin(1);
			wingsGroup.SetActive(true);
		}
		else
		{
			modelObj.renderer.material.mainTexture = MainLogic.getInstance().getBoxSkin(0);
			wingsGroup.SetActive(false);
		}
	}


	public void setType(BoxDesc desc)
	{
		type = desc.type;

		modelObj.renderer.material.mainTexture = MainLogic.getInstance().getBoxSkin(desc.skinIdx);
		// Wings are only hidden here. For any other attachment the wings group keeps its current
		// visibility.
		if (desc.attachment == BoxDesc.Attachment.None)
		{
			wingsGroup.SetActive(false);
		}
	}


	// when transit to bump or crash state, call this one
	public void stopForTransition()
	{
		velocity = Vector3.zero;
		acceleration = Vector3.zero;
	}


	public void stopWhenFruitEaten()
	{
		if (state == State.Jumping)
		{
			flyAway();
		}
	}
    

    /// <summary>
    /// Direction 0 accepts kitty.x - box.x in [-backThreshold, frontThreshold]. With 1.8 and 3, an
    /// offset of 2.5 is inside and -2 is outside. Direction 2 mirrors that range. Direction 1 uses
    /// z with the mirrored range. Any other index returns false.
    /// </summary>
    public bool contains(Kitty kitty, int directIdx)
    {
		switch (directIdx)
		{
		case 0:
			testValue = kitty.transform.position.x - transform.position.x;
			return (testValue <= frontThreshold && testValue >= -backThreshold);
		case 2:
			testValue = kitty.transform.position.x - transform.position.x;
			return (testValue >= -frontThreshold && testValue <= backThreshold);

		case 1:
			testValue = kitty.transform.position.z - transform.position.z;
			return (testValue >= -frontThreshold && testValue <= backThreshold);
        }

        return false;
    }


	public enum State
	{
		Inactive,
		Created,
		Falling,
		Standing,
		Sliding,
		Jumping,
		HitBox,
		SmashKitty,
		FlyAway
	}

}
