/*
 * A pooled pickup that falls onto a course, idles there and can be eaten. reset hides and prepares
 * it; callers then type it, place it and pick a down anchor, and drop shows it so the inherited
 * fall takes over. Landing sets Standing and sends FruitReady with its id, after which Update
 * spins it and bobs floatTr between minHeight and maxHeight. A Kitty-tagged trigger reports
 * KittyEatFruit; eat hides the model, spawns the pickup object and after 1.5 seconds asks for
 * removal.
 */
using UnityEngine;
using System.Collections;
using Dratetix;

public class Fruit : DroppableObject, ICachable 
{
	public int id;
	
	public GameObject fruitObj;
	public GameObject pickupObj;
	
	public GameObject modelObj;
	
	public float rotateSpeed = 10f;
	
	public int fruitType;
	
	public enum State : int { Inactive, Created, Falling, Standing, Eaten }
	public State state = State.Inactive;
	
	public float floatSpeed = 1f;
	
	public float minHeight;
	public float maxHeight = 5f;
	
	/// <summary>
	/// Index into downAnchors; LOW has no initialiser, so it is 0.
	/// </summary>
	public static int ANCHOR_IDX_LOW;
	public static int ANCHOR_IDX_MED = 1;
	public static int ANCHOR_IDX_HIGH = 2;
	
	public Transform floatTr;
	public Transform[] downAnchors;
	
	protected float startAltitude;
	protected float ySpeed;
	
	protected bool initialized = false;
	
	protected Vector3 tempPos;
	
	/// <summary>
	/// 256 is the bitmask for layer 8; initialize copies it into layerMask, which the inherited
	/// raycast uses.
	/// </summary>
	protected new virtual int raycastLayer
	{
		get { return 256; }
	}
	
	public bool IsActive
	{
		get { return state != State.Inactive; }
	}
	
	public void setActive(bool active)
	{
		if (!active)
		{
			reset();
		}
	}
	
	public int FruitType
	{
		get { return fruitType; }
	}
	
	/// <summary>
	/// Velocity and isOnGround are left as they were, so a reused fruit that landed before takes
	/// the grounded branch when dropped again and starts falling as soon as no support is found.
	/// </summary>
	public void reset()
	{
		if (!initialized)
		{
			initialize();
		}
		
		fruitObj.SetActive(true);
		
		ySpeed = floatSpeed;
		floatTr.localPosition = Vector3.zero;
		
		transform.localRotation = Quaternion.identity;
		downAnchor = downAnchors[ANCHOR_IDX_LOW];
		
		state = State.Inactive;
		
		gameObject.SetActive(false);
	}
	
	public void postCreation()
	{
		state = State.Created;
	}
	
	/// <summary>
	/// Keeps x and z but forces the height to startAltitude, which is set only once initialize has
	/// run through reset or Start.
	/// </summary>
	public void setStartPos(Vector3 pos)
	{
		tempPos = pos;
		tempPos.y = startAltitude;
		transform.position = tempPos;
	}
	
	public void setType (int typeIdx)
	{
		fruitType = typeIdx;
		modelObj.renderer.material.mainTexture = MainLogic.getInstance().getFruitSkin(typeIdx);
	}
	
	public void drop()
	{
		state = State.Falling;
		gameObject.SetActive(true);
	}
	
	public void setDownAnchor(int anchorIdx)
	{
		downAnchor = downAnchors[anchorIdx];
	}
	
	public void eat()
	{
		state = State.Eaten;
		fruitObj.SetActive(false);
		
		Instantiate(pickupObj, transform.position + Vector3.up * 3, Quaternion.identity);
		
		StartCoroutine(delayRemoval());
	}
	
	void Update () 
	{
		if (state == State.Standing && MainLogic.getInstance().GameRunning)
		{
			transform.RotateAround(transform.position, Vector3.up, rotateSpeed * Time.deltaTime);
			floatTr.Translate(Vector3.up * ySpeed * Time.deltaTime);
			// Each bound clamps the height and flips direction, so floatTr stays within minHeight
			// to maxHeight.
			if (floatTr.localPosition.y >= maxHeight)
			{
				tempPos = floatTr.localPosition;
				tempPos.y = maxHeight;
				floatTr.localPosition = tempPos;
				
				ySpeed *= -1;
			}
			else if (floatTr.localPosition.y <= minHeight)
			{
				tempPos = floatTr.localPosition;
				tempPos.y = minHeight;
				floatTr.localPosition = tempPos;
				
				ySpeed *= -1;
			}
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (state != State.Eaten && MainLogic.getInstance().GameRunning && other.tag == kittyTag)
		{
			MainLogic.Events.trigger(EventName.KittyEatFruit, 
					other.gameObject.GetComponent<NeoKitty>(), this);
		}
	}
	
	private static readonly string kittyTag = "Kitty";
	
	private IEnumerator delayRemoval()
	{
		yield return new WaitForSeconds(1.5f);
		
		MainLogic.Events.trigger(EventName.FruitReadyToRemove, this, this);
	}
	
	
	/// <summary>
	/// Starts airborne under gravity, so the first active physics step begins a fall.
	/// </summary>
	protected override void handleStart()
	{
		velocity = Vector3.zero;
		acceleration.y = gravity;
		
		isOnGround = false;
		
		if (!initialized)
			initialize();
	}
	
	protected override void onFallEnd()
	{
		state = State.Standing;
		MainLogic.Events.trigger(EventName.FruitReady, this, id);
	}

	
	private void initialize()
	{
		layerMask = raycastLayer;
		
		velocity = Vector3.zero;
		acceleration.y = gravity;
		ySpeed = floatSpeed;
		
		startAltitude = MainLogic.getInstance().config.fruitStartAltitude;

		initialized = true;
	}
}
