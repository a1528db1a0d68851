/*
 * A pooled cake rises from its start altitude to a target altitude and stands there. If it is
 * aging, it then descends until it passes a death line. Update only advances while the game runs.
 * Moving states integrate velocity and acceleration and translate the cake in local space. reset
 * parks it at the inactive sink. setType, setStartPos and startAscension then bring it back. Past
 * the death line, CakeFallen is raised on each frame until a listener resets the cake.
 */
using UnityEngine;

using Dratetix;


public class Cake : MonoBehaviour, ICachable
{
	public Vector3 velocity;
	public Vector3 acceleration;
    public bool isAging = false;
	public GameObject modelObj;
	
    protected float startAltitude;
    protected float targetAltitude;
    protected float deathLine;
    protected float lifeTime;
    protected float lifeTicks;
	
	protected State state = State.Inactive;
    protected int cakeType;
	
	protected bool initialized = false;

	protected Vector3 tempPos;


	#region lifeCycle

	void Update()
	{
		if (MainLogic.getInstance().GameRunning)
		{
			switch (state)
			{
			case State.Standing:
				if (isAging)
				{
					// With lifeTime 5, the cake descends after 5 running seconds of standing. It
					// starts again from zero velocity.
					lifeTicks += Time.deltaTime;
					if (lifeTicks >= lifeTime)
					{
						velocity = Vector3.zero;
						state = State.Descending;
					}
				}
				break;
				
			case State.Ascending:
				velocity += acceleration * Time.deltaTime;
				transform.Translate(velocity * Time.deltaTime);
				
				if (transform.position.y >= targetAltitude)
				{
					// Snaps to the target so an overshoot in the last frame does not leave the
					// cake too high.
					tempPos = transform.position;
					tempPos.y = targetAltitude;
					transform.position = tempPos;
					
					state = State.Standing;
				}
				break;
				
			case State.Descending:
				velocity += acceleration * Time.deltaTime;
				transform.Translate(velocity * Time.deltaTime);
				
				if (transform.position.y <= deathLine)
				{
					MainLogic.Events.trigger(EventName.CakeFallen, this, this);
				}
				break;
			}
		}
	}

	#endregion


	#region privates

	/// <summary>
	/// Reads the config once, from Start or the first reset, whichever comes first.
	/// </summary>
	private void initialize()
	{
		startAltitude = MainLogic.getInstance().config.cakeStartAltitude;
		targetAltitude = MainLogic.getInstance().config.cakeTargetAltitude;
		deathLine = MainLogic.getInstance().config.cakeDeathLine;
		lifeTime = MainLogic.getInstance().config.cakeLifeTime;
		initialized = true;
	}


	void Start()
	{
		if (!initialized)
		{
			initialize();
		}
	}

	#endregion
	

	#region ICachable implementation

	public bool IsReady {
		get {return state == State.Standing; }
	}
	
	
	public bool IsActive {
		get {return state != State.Inactive;}
	}
	
	
	public void setActive(bool active)
	{
		if (!active)
		{
			reset();
		}
	}
    
	
	public void reset()
	{
		if (!initialized)
		{
			initialize();
		}
		
		// Restores the launch velocity for the next ascent.
		velocity = MainLogic.getInstance().config.cakeInitVelocity;
 
		transform.position = MainLogic.getInstance().inactiveSink;
		
		lifeTicks = 0.0f;
        isAging = false;
        
		state = State.Inactive;
		
		gameObject.SetActive(false);
	}
	
	
	public void postCreation()
	{
		state = State.Created;
	}

	#endregion

    
	public void setType(int typeIdx)
    {
        cakeType = typeIdx;

		modelObj.renderer.material.mainTexture = MainLogic.getInstance().getCakeSkin(typeIdx);
    }


    public void setStartPos(Vector3 startPos)
    {
        tempPos = startPos;
        tempPos.y = startAltitude;
        transform.position = tempPos;
    }

    
    public void startAscension()
    {
        state = State.Ascending;
        gameObject.SetActive(true);
    }

	

	protected enum State
	{
		Inactive,
		Created,
		Ascending,
		Standing,
		Descending,
	}
}
