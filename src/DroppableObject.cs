/*
 * Gives an object a simple fall-and-land motion each physics step: acceleration is added to
 * velocity, a downward ray from downAnchor looks for support, and the object is moved by velocity.
 * Subclasses change start-up through handleStart and react through the fall hooks. The order
 * matters: velocity updates before the check so oldVelocity holds last step's value for spotting
 * the top of an arc, and the landing snap and zeroed speed happen before move.
 */
using UnityEngine;

public class DroppableObject : MonoBehaviour 
{
	protected string hitTag = "unknown";
	public Transform downAnchor;
	
	public Vector3 velocity;
	public Vector3 acceleration;
	protected Vector3 oldVelocity;
	
	protected static readonly float SHORT_DISTANCE = 0.5f;
	
	protected float gravity;
	protected static readonly float HIT_OFFSET = 0.005f;
	
	public int layerMask;
	
	protected virtual int raycastLayer
	{
		get { return 0; }
	}
	
	protected bool hasSupport = false;
	protected bool isOnGround = false;
	
	protected RaycastHit hitInfo;
	
	private Ray downRay;
	private float testDistance;
	
	// Use this for initialization
	void Start () 
	{
		gravity = MainLogic.getInstance().Gravity;
		
		downRay = new Ray(downAnchor.position, Vector3.down);

		handleStart();
	}
	
	void FixedUpdate () 
	{
		if (MainLogic.getInstance().GameRunning)
		{		
			updateVelocity();
			detectCollision();
			move();
		}
	}
	
	
	protected virtual void handleStart()
	{
		velocity = Vector3.zero;
		acceleration = Vector3.zero;
		
		isOnGround = true;	
	}
	
	protected virtual void handleFixedUpdate()
	{
	
	}
	
	
	protected virtual void updateVelocity()
	{	
		oldVelocity = velocity;
		velocity += acceleration * Time.deltaTime;
	}
	
	/// <summary>
	/// onFallBegin fires both when a grounded object loses support and when an airborne one turns
	/// from rising to sinking.
	/// </summary>
	protected virtual void detectCollision()
	{
		hasSupport = checkSupport();
		
		if (isOnGround)
		{
			if (!hasSupport)
			{
				acceleration.y = gravity;
					
				isOnGround = false;
					
				onFallBegin();
			}
			else
			{
				
			}
		}
		else
		{
			if (hasSupport)
			{		
				// Snaps down onto the hit, leaving a HIT_OFFSET gap of 0.005 above it.
				transform.Translate(Vector3.down * (hitInfo.distance - HIT_OFFSET));
				
				acceleration.y = 0;
				velocity.y = 0;
			
				isOnGround = true;
				
				onFallEnd();
			}	
			else
			{
				if (velocity.y < 0)
				{
					if (oldVelocity.y >= 0)
					{
						onFallBegin();
					}
					else
					{
						onFalling();
					}
				}
			}
		}	
	}
	
	protected virtual void move()
	{
		transform.Translate(velocity * Time.deltaTime);
	}
	
	
	protected virtual void onFallBegin()
	{
	
	}
	
	protected virtual void onFalling()
	{
	
	}
	
	protected virtual void onFallEnd()
	{
	
	}
	
	
	/// <summary>
	/// Grounded objects probe 0.5; falling ones probe the distance this step will cover, so
	/// velocity.y of -10 at a 0.02 step gives 0.2, falling back to 0.5 when rising or nearly still.
	/// Only layers in layerMask count.
	/// </summary>
	protected bool checkSupport()
	{
		downRay.origin = downAnchor.position;
		
		if (isOnGround)
		{
			testDistance = SHORT_DISTANCE;
		}
		else
		{
			testDistance = -velocity.y * Time.deltaTime;
			if (testDistance <= 0.0005f)
				testDistance = SHORT_DISTANCE;
		}	
		
		hitTag = "unknown";
		if (Physics.Raycast(downRay, out hitInfo, testDistance, layerMask))
		{
			hitTag = hitInfo.collider.tag;
			
			return true;
		}
		return false;	
	}
}
