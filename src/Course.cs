/*
 * Builds one straight run of cakes and drives it through its life. Length, cake type and direction
 * are picked, cakes are slotted in from the origin, and once the last arrives Update raises them
 * one per interval, drops box and fruit, and waits for both to land. Landing arrives as BoxReady
 * and FruitReady events, matched by id, setting flags that the ReadyPending step reads; an early
 * activate call is remembered until then. Drop spots are saved to PlayerPrefs so a retry can
 * rebuild the layout. Callers need reset first, and the fruit plus its drop spot before the last
 * cake.
 */
using UnityEngine;
using Dratetix;

public class Course : MonoBehaviour, ICachable
{
    public int id;
		
	/// <summary>
	/// Assembling begins when the last cake is added; Update then moves through ReadyPending,
	/// ActivatePending (ready and waiting for activate), Activating and Standing, and stops in
	/// Disassembling once the last cake is no longer active.
	/// </summary>
	protected enum State { Inactive, Assembling, ReadyPending, ActivatePending, Activating, Standing, Disassembling }
	protected State state;
	
	public int multiBoxPosLength = 7;
	
	/// <summary>
	/// Holds this course's cakes in the order they were added, sized once to the configured maximum
	/// length, so length must stay within maxCourseLength; the first course's start cake is kept
	/// apart in firstCake.
	/// </summary>
	protected Cake[] cakes;
	protected Cake lastCake;
	protected Cake firstCake;
	public SuperBox box;
	public Fruit fruit;
	
	protected BoxDesc boxDesc;
	
	protected int length;
	/// <summary>
	/// Count of cakes added so far, which is also the next free slot in cakes.
	/// </summary>
	protected int idx;
	/// <summary>
	/// Next cake to raise while Assembling.
	/// </summary>
	protected int ascendIdx;
	/// <summary>
	/// Next cake to set aging while Activating.
	/// </summary>
	protected int activateIdx;
	protected int cakeType;
	
	protected int directIdx;
	
	protected Vector3 origin;
	protected Vector3 endPoint; // of the surface of the last cake
	protected Vector3 direction;
	/// <summary>
	/// Where the fruit is placed once the course fills; set by the prefab and retry box adders.
	/// </summary>
	protected Vector3 fruitDropPos;
	/// <summary>
	/// Which of the fruit's down anchors probes for ground, chosen together with the drop spot.
	/// </summary>
	protected int fruitAnchorIdx;
	
	protected float cakeWidth;
		
	public float ascendInterval = 0.1f;
	protected float ascendTicks = 0;
	protected float activateTicks = 0;
    public float widthPerCake = 3f;
    public float colliderHeight = 3f;
	
	/// <summary>
	/// Set after the first reset runs initialize, so the array is made and events registered only
	/// once.
	/// </summary>
	protected bool initialized = false;
	protected bool isFirstCourse = false;
	
	protected bool isActive = false;
	protected bool isFull = false;
	
	protected bool boxReady = false;
	protected bool fruitReady = false;

	/// <summary>
	/// Set when activate arrives before the course is ready; ReadyPending then starts activation at
	/// once.
	/// </summary>
	protected bool activatePending = false;

	public int Length
	{
		get { return length; }
	}
	
	public int CakeType
	{
		get { return cakeType; }
	}
	
	public int DirectionIdx
	{
		get { return directIdx; }
	}
	
	public bool IsFull
	{
		get { return isFull; }
	}
	
	public Vector3 Origin
	{
		set { origin = value; }
		get { return origin; }
	}
	
	public Vector3 EndPoint
	{
		get { return endPoint; }
	}
	
	public Vector3 Direction
	{
		get { return direction; }
	}
	
	public SuperBox Box
	{
		get { return box; }
	}
	
	public Fruit Fruit
	{
		get { return fruit; }
	}
	
	public bool IsActive
	{
		get { return isActive; }
	}
	
	public void setActive(bool active)
	{
		isActive = active;
	}
	
	/// <summary>
	/// Returns a pooled course to Inactive: the box is destroyed, while fruit and cakes are only
	/// unreferenced, and old entries in cakes stay until new cakes overwrite them.
	/// </summary>
	public void reset()
	{
		if (!initialized)
		{
			initialize();
		}
		
		lastCake = null;
		firstCake = null;
		fruit = null;
		removeBox();
		
		length = 0;
		idx = 0;
		ascendIdx = 0;
		ascendTicks = 0;
		isActive = false;
		isFirstCourse = false;
		isFull = false;
		
		boxReady = false;
		fruitReady = false;

		activatePending = false;

		(collider as BoxCollider).center = Vector3.zero;
		state = State.Inactive;
	}
	
	/// <summary>
	/// Takes length and box description from the game logic and stores the length under retryLength
	/// for a retry; a winged jump box raises a shorter length to 7.
	/// </summary>
	public void determineDesc(float normalD) 
	{	
		length = MainLogic.getInstance().pickLength();
		PlayerPrefs.SetInt("retryLength", length);
		boxDesc = MainLogic.getInstance().decideBoxType();
		if (boxDesc.type == BoxDesc.BoxType.Jump && boxDesc.attachment == BoxDesc.Attachment.Wings && length < 7)
		{
			length = 7;
			PlayerPrefs.SetInt("retryLength", length);
		}
		
		idx = 0;
		ascendIdx = 0;
	}
	
	/// <summary>
	/// Restores a previous attempt's length and description instead of drawing new ones.
	/// </summary>
	public void setRetryDesc(int len, BoxDesc desc)
	{
		length = len;
		boxDesc = desc;
		
		idx = 0;
		ascendIdx = 0;
	}
	
	/// <summary>
	/// Random.Range on floats includes both ends, so with the defaults 5 and 11 the draw is 5 to
	/// 10.5, its floor 5 to 10 and the length 6 to 11, which still fits the cakes array of 11.
	/// </summary>
	public void pickLength()
	{
		length = 1 + Mathf.FloorToInt(Random.Range((float)MainLogic.getInstance().config.minCourseLength, (float)MainLogic.getInstance().config.maxCourseLength - 0.5f));
		idx = 0;
		ascendIdx = 0;
	}
	
	/// <summary>
	/// Random.value runs 0 to 1 inclusive, so the roll is 0 to 100 before the modulo; with
	/// noSameTypes the loop redraws until the type differs from prevType, so it needs cakeTypesNum
	/// above 1 to finish.
	/// </summary>
	public void pickType(int prevType, bool noSameTypes)
	{
		do
		{
			cakeType = (int)(Random.value * 100) % MainLogic.getInstance().config.cakeTypesNum;
		} while (noSameTypes && cakeType == prevType);
	}
	
	/// <summary>
	/// After Forward or Left the next course goes Right, after Right it goes Forward or Left at
	/// random, and any other previous value allows all three.
	/// </summary>
	public void pickDirection(int prevDirect)
	{
		switch (prevDirect)
		{
			case 0:	// Forward
				directIdx = 1;
			break;
				
			case 1:	// Right
				if ((int)(Random.value * 100) % 2 == 0)
					directIdx = 0;
				else
					directIdx = 2;
			break;
				
			case 2:	// Left
				directIdx = 1;
			break;
				
			default:
				directIdx = (int)(Random.value * 100) % 3;
			break;
		}

		direction = MainLogic.getDirection(directIdx);
	}
	
	/// <summary>
	/// Centres the collider halfway along the run, relative to this object, and stretches it one
	/// cake past the length along the run's axis: with cakeWidth 3 and length 5 the centre sits 7.5
	/// along direction from origin and the long side is 18. Forward and Left share the x-sized
	/// branch, Right uses z; reset must have run so cakeWidth is set.
	/// </summary>
	public void adjustCollider()
	{
		BoxCollider collider = this.collider as BoxCollider;
		
		collider.center = origin + direction * cakeWidth * length * 0.5f - transform.position;
		
		switch (directIdx)
		{
			case 0:	// Forward
			case 2:	// Left
				collider.size = new Vector3(cakeWidth * (length + 1), colliderHeight, cakeWidth);
			break;
			
			case 1:	// Right
				collider.size = new Vector3(cakeWidth, colliderHeight, cakeWidth * (length + 1));
			break;
		}
	}
	
	/// <summary>
	/// Marks this as the first course and raises its extra start cake at once; that cake lives
	/// outside the cakes array and is aged through firstCake.
	/// </summary>
	public void addStartCake(Cake cake)
	{
		firstCake = cake;
		isFirstCourse = true;
		
		cake.postCreation();
		cake.setType(cakeType);
		cake.startAscension();
	}
	
	/// <summary>
	/// idx is bumped before placing, so the k-th cake sits k widths from origin: with width 3 the
	/// third cake is at origin plus 9 along direction. The cake that brings idx to length fixes
	/// endPoint, places the fruit and starts Assembling.
	/// </summary>
	public void addCake(Cake cake)
	{	
		cake.postCreation();
		
		cakes[idx] = cake;
		++idx;
		
		cake.setType(cakeType);
		cake.setStartPos(origin + direction * cakeWidth * idx);
		if (idx >= length)
		{
			endPoint = origin + direction * cakeWidth * idx;
			
			lastCake = cake;
			fruit.setStartPos(fruitDropPos);
			fruit.setDownAnchor(fruitAnchorIdx);
			
			isFull = true;
			state = State.Assembling;
		}
	}
	
	/// <summary>
	/// Adopts an existing box and orients it with setRotation; unlike the prefab versions it
	/// computes no drop spots.
	/// </summary>
	public void addBox(SuperBox box)
	{
		this.box = box;
		box.id = MainLogic.NextBoxId;
		box.postCreation();
		box.setRotation(this);
		box.modify(boxDesc);
	}
	
	/// <summary>
	/// Rebuilds the previous attempt's drop spots from the cake counts and anchor saved in
	/// PlayerPrefs, then spawns and sets up the box as the prefab addBox does; absent keys read as
	/// 0, putting both spots over the origin.
	/// </summary>
	public void addRetryBox(GameObject boxPrefab)
	{
		int retryBoxCakeCount = PlayerPrefs.GetInt("retryBoxCakeCount");
		int retryFruitCakeCount = PlayerPrefs.GetInt("retryFruitCakeCount");
		Vector3 boxDropPos = origin + direction * cakeWidth * retryBoxCakeCount;
		boxDropPos.y = MainLogic.getInstance().config.fruitStartAltitude;
		fruitDropPos = origin + direction * cakeWidth * retryFruitCakeCount;
		fruitDropPos.y = boxDropPos.y;
		fruitAnchorIdx = PlayerPrefs.GetInt("retryFruitAnchorIdx");
		
		GameObject newBoxObj = null;
		
		Quaternion rotation = Quaternion.identity;
		// Yaw per direction: Forward 270, Right 0, Left 90; any other index keeps identity.
		switch (directIdx)
		{
			case 0:	// Forward
				rotation = Quaternion.Euler(0, 270, 0);
				break;
				
			case 1:	// Right
				rotation = Quaternion.Euler(0, 0, 0);
				break;
				
			case 2: // Left
				rotation = Quaternion.Euler(0, 90, 0);
				break;
		}
		newBoxObj = Instantiate(boxPrefab, boxDropPos, rotation) as GameObject;
		
		box = newBoxObj.GetComponent<SuperBox>();
		box.id = MainLogic.NextBoxId;
		box.postCreation();
		box.setDirection(this);
		box.applyConstraints();
		box.reset();
		box.modify(boxDesc);		
	}
	
	public void addBox(GameObject boxPrefab)
	{
		Vector3 boxDropPos;
		
		// Determine box dropping pos
		// =========================================
		
		if (MainLogic.getInstance().InIntro || MainLogic.getInstance().InMidPhase || MainLogic.getInstance().ShowingTutorial)
		{
			int boxCakeCount;
			int fruitCakeCount;
			if (boxDesc.type == BoxDesc.BoxType.Jump)
			{
				boxCakeCount = length - 1;
				fruitCakeCount = length;
				
				fruitAnchorIdx = Fruit.ANCHOR_IDX_LOW;
			}
			else
			{
				boxCakeCount = length - 1;
				fruitCakeCount = length - 1;
				fruitAnchorIdx = Fruit.ANCHOR_IDX_MED;
			}
			
			boxDropPos = origin + direction * cakeWidth * boxCakeCount;
			boxDropPos.y = MainLogic.getInstance().config.fruitStartAltitude;
			fruitDropPos = origin + direction * cakeWidth * fruitCakeCount;
			fruitDropPos.y = boxDropPos.y;
						
			// Saved so addRetryBox can rebuild this layout.
			PlayerPrefs.SetInt("retryBoxCakeCount", boxCakeCount);
			PlayerPrefs.SetInt("retryFruitCakeCount", fruitCakeCount);
			PlayerPrefs.SetInt("retryFruitAnchorIdx", fruitAnchorIdx);
		}
		else
		{
			boxDropPos = determineBoxDropPos();		
		}
		
		
		GameObject newBoxObj = null;
		
		Quaternion rotation = Quaternion.identity;
		switch (directIdx)
		{
			case 0:	// Forward
				rotation = Quaternion.Euler(0, 270, 0);
				break;
				
			case 1:	// Right
				rotation = Quaternion.Euler(0, 0, 0);
				break;
				
			case 2: // Left
				rotation = Quaternion.Euler(0, 90, 0);
				break;
		}
		newBoxObj = Instantiate(boxPrefab, boxDropPos, rotation) as GameObject;
		
		box = newBoxObj.GetComponent<SuperBox>();
		box.id = MainLogic.NextBoxId;
		box.postCreation();
		box.setDirection(this);
		box.applyConstraints();
		box.reset();
		box.modify(boxDesc);		
	}
	
	/// <summary>
	/// Gives the fruit a fresh id, which onFruitLanded matches against FruitReady, and a random
	/// type from 0 to fruitTypesNum minus 1.
	/// </summary>
	public void addFruit(Fruit fruit)
	{
		this.fruit = fruit;		
		fruit.id = MainLogic.NextFruitId;
		fruit.postCreation();
		fruit.setType((int)(Random.value * 100) % MainLogic.getInstance().config.fruitTypesNum);
	}
	
	/// <summary>
	/// Does nothing when no box is held.
	/// </summary>
	public void removeBox()
	{
		if (box != null)
		{
			box.destroy();
			box = null;
		}
	}
	
	/// <summary>
	/// Starts activation now only if the course already sits in ActivatePending; in any other state
	/// it sets activatePending, which ReadyPending honours once landing completes.
	/// </summary>
	public void activate()
	{
		if (state != State.ActivatePending)
		{
			activatePending = true;
		}
		else
		{
			startActivation();
		}
	}
	
	/// <summary>
	/// Turns aging back on for every cake at once, start cake included, without the staggering of
	/// startActivation; nothing happens when cakeAging is off.
	/// </summary>
	public void reactivate()
	{
		if (MainLogic.getInstance().config.cakeAging)
		{
			if (isFirstCourse)
				firstCake.isAging = true;
	
			for (int i = 0; i < length; ++i)
				cakes[i].isAging = true;
		}
	}
	
	/// <summary>
	/// Mirror of reactivate: stops aging on all cakes together.
	/// </summary>
	public void deactivate()
	{
		if (MainLogic.getInstance().config.cakeAging)
		{
			if (isFirstCourse)
				firstCake.isAging = false;
			
			for (int i = 0; i < length; ++i)
				cakes[i].isAging = false;	
		}				
	}
	
	/// <summary>
	/// Drops the box and fruit references without destroying them, unlike removeBox.
	/// </summary>
	public void clearRefs()
	{
		box = null;
		fruit = null;
	}
	
	
	/// <summary>
	/// Run once from reset: sizes the cakes array to the configured maximum, reads the cake width
	/// and subscribes to landing events.
	/// </summary>
	protected void initialize()
	{
		this.cakes = new Cake[MainLogic.getInstance().config.maxCourseLength];
		this.length = 0;
		this.cakeWidth = MainLogic.getInstance().config.cakeWidth;
		
		registerEvents();
		
		initialized = true;
	}
	
	/// <summary>
	/// With aging on, the start cake ages at once and Update then ages the run's cakes one per
	/// ascendInterval; with aging off the course goes straight to Standing.
	/// </summary>
	protected void startActivation()
	{
		activatePending = false;

		if (MainLogic.getInstance().config.cakeAging)
		{
			activateIdx = 0;
			activateTicks = 0;
			
			if (isFirstCourse)
				firstCake.isAging = true;
			
			state = State.Activating;
		}
		else 
		{
			state = State.Standing;
		}
	}
	
	/// <summary>
	/// Every course subscribes to the same landing events, so the handlers filter by the ids of
	/// their own box and fruit.
	/// </summary>
	protected void registerEvents()
	{
		MainLogic.Events.register(EventName.BoxReady, new EventManager.EventHandler(onBoxLanded));
		MainLogic.Events.register(EventName.FruitReady, new EventManager.EventHandler(onFruitLanded));
	}
	
	/// <summary>
	/// Picks random cake counts from origin for box and fruit, plus the fruit anchor, by box kind
	/// and length, then turns the counts into positions and saves them for retry. The local origin
	/// hides the field, which is reached as this.origin.
	/// </summary>
	protected Vector3 determineBoxDropPos()
	{
		Vector3 origin = Vector3.zero;
		int boxCakeCount = length;
		int fruitCakeCount = length;
		
		int randA = (int)(Random.value * 100);	// Magnitude for height diff
		int randB = (int)(Random.value * 100);	// Magnitude for fruit position
		
		// Jump box example: length 7 with randA 43 puts the box at 7 - 1 - 1 = 5 widths, and randB
		// 10 gives 10 % 3 = 1, so the fruit also sits at 5 on the middle anchor.
		if (boxDesc.type == BoxDesc.BoxType.Jump)	// Box is asymmetric
		{
			// Length 4 keeps the box at the end; both branches put the fruit at the end as well
			// and differ only in anchor, low for even randB and middle for odd.
			if (length == 4)
			{
				boxCakeCount = length;
				if (randB % 2 == 0)
				{
					fruitCakeCount = length;
					fruitAnchorIdx = Fruit.ANCHOR_IDX_LOW;
				}
				else
				{
					fruitCakeCount = boxCakeCount;
					fruitAnchorIdx = Fruit.ANCHOR_IDX_MED;	
				}
			}
			else if (length <= 6)
			{
				boxCakeCount = length - 1;
			}
			else if (length == 7)
			{
				boxCakeCount = length - 1 - randA % 2;
			}
			else
			{
				boxCakeCount = length - 1 - randA % 3;
			}		
			
			// Longer courses place the fruit at the end, at the box, or one cake before it, chosen
			// by randB % 3.
			if (length > 4)
			{
				switch (randB % 3)
				{
					case 0:
						fruitCakeCount = length;
						fruitAnchorIdx = Fruit.ANCHOR_IDX_LOW;
						break;
					
					case 1:
						fruitCakeCount = boxCakeCount;
						fruitAnchorIdx = Fruit.ANCHOR_IDX_MED;
						break;
						
					case 2:
						fruitCakeCount = boxCakeCount - 1;
						fruitAnchorIdx = Fruit.ANCHOR_IDX_MED;
						break;
				}	
			}
			
			// From length 8, randA % 3 of 2 overrides the choice above and moves the fruit to the
			// end on the low anchor.
			if (length >= 8 && randA % 3 == 2)
			{
				fruitCakeCount = length;
				fruitAnchorIdx = Fruit.ANCHOR_IDX_LOW;	
			}
		}
		else	// Box is symmetric
		{
			// Symmetric box: the fruit sits at the box or up to two cakes before it on the middle
			// anchor, so length 6 with randB 7 gives box at 5 and fruit at 4; from length 8, randA
			// % 3 of 2 puts the box 3 short of the end and the fruit at the end on the low anchor.
			fruitAnchorIdx = Fruit.ANCHOR_IDX_MED;
			if (length == 4)
			{
				boxCakeCount = length;
				fruitCakeCount = boxCakeCount;
				if (randB % 2 == 0)
				{
					fruitAnchorIdx = Fruit.ANCHOR_IDX_LOW;
				}
				else
				{
				}
			}
			else if (length <= 6)
			{
				boxCakeCount = length - 1;
				fruitCakeCount = boxCakeCount - randB % 2;
			}
			else if (length == 7)
			{
				boxCakeCount = length - 1;
				fruitCakeCount = boxCakeCount - randB % 3;
			}
			else
			{
				boxCakeCount = length - 1 - randA % 3;
				if (randA % 3 == 2)
				{
					fruitCakeCount = length;
					fruitAnchorIdx = Fruit.ANCHOR_IDX_LOW;
				}
				else
				{
					fruitCakeCount = boxCakeCount - randB % 3;
				}
			}
		}

		// Counts become positions along direction from the course origin, both lifted to the fruit
		// start altitude.
		origin = this.origin + direction * cakeWidth * boxCakeCount;
		origin.y = MainLogic.getInstance().config.fruitStartAltitude;
		fruitDropPos = this.origin + direction * cakeWidth * fruitCakeCount;
		fruitDropPos.y = origin.y;
		
		PlayerPrefs.SetInt("retryBoxCakeCount", boxCakeCount);
		PlayerPrefs.SetInt("retryFruitCakeCount", fruitCakeCount);
		PlayerPrefs.SetInt("retryFruitAnchorIdx", fruitAnchorIdx);
		
		return origin;
	}
	

	/// <summary>
	/// The state machine runs only while the game is running, so a paused game freezes every timer
	/// here.
	/// </summary>
	void Update () 
	{
		if (MainLogic.getInstance().GameRunning)
		{	
			switch (state)
			{
				case State.Assembling:
					// Subtracting the interval rather than zeroing keeps leftover time so the pace
					// holds across uneven frames, though at most one cake rises per frame.
					ascendTicks += Time.deltaTime;
					if (ascendTicks >= ascendInterval)
					{
						ascendTicks -= ascendInterval;
						
						cakes[ascendIdx].startAscension();
						++ascendIdx;
						if (ascendIdx >= length)
						{
							// Box and fruit fall only after the last cake has started rising.
							box.drop();
							fruit.drop();
							state = State.ReadyPending;
							
							MainLogic.Events.trigger(EventName.CourseAssembled, this, id);
						}
					}
				break;
				
				case State.ReadyPending:
					// All three must hold: landing events for this course's own box and fruit, and
					// the last cake ready.
					if (boxReady && fruitReady && lastCake.IsReady)
					{									
						state = State.ActivatePending;
						MainLogic.Events.trigger(EventName.CourseReady, this, id);
						if (activatePending)
						{
							startActivation();
						}
					}
				break;	
				
				case State.Activating:
					activateTicks += Time.deltaTime;
					if (activateTicks >= ascendInterval)
					{
						activateTicks -= ascendInterval;
						
						// Ages cakes from the start of the run, one per ascendInterval.
						cakes[activateIdx].isAging = true;
						++activateIdx;
						if (activateIdx >= length)
						{
							state = State.Standing;
						}
					}
				break;
				
				case State.Standing:
					// The course counts as fallen once its last cake is no longer active;
					// Disassembling then waits with no work here.
					if (!lastCake.IsActive)
					{
						state = State.Disassembling;
						MainLogic.Events.trigger(EventName.CourseFallen, this, id);
					}
				break;
					
				case State.Disassembling:
				break;
			}
		}
	}
	
	
	/// <summary>
	/// args carries the id of the box that landed; only an active course whose own box matches
	/// takes it, since all courses hear the event.
	/// </summary>
	private void onBoxLanded(System.Object sender, System.Object args)
	{
		if (isActive && ((int)args) == box.id)
		{
			boxReady = true;
		}
	}
	
	private void onFruitLanded(System.Object sender, System.Object args)
	{
		if (isActive && ((int)args) == fruit.id)
		{
			fruitReady = true;
		}
	}
}
