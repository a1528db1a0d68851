/*
 * Moves a cloud sideways every frame and sends it back to oldPos once its screen x passes the
 * right edge plus buffer. Each EnvironmentUpdate event starts a cross-fade from the current
 * material in decorates to the next one. Start saves the editor scale and speed as bases,
 * randomizes both, and registers the event handler. reset repeats the randomizing when the cloud
 * is reused. onDecorateUpdate sets index, oldIndex, ticks and inTransition, and Update runs the
 * fade over transitTime seconds.
 */
using UnityEngine;

public class CloudDecorate : MonoBehaviour
{
	public Material[] decorates;
	
	public Vector3 speed;
	public Vector3 oldPos;
	public float buffer;
	
	public Color clearColor = new Color(1f, 1f, 1f, 0f);
	public float transitTime = 1f;
	
	protected int index;
	protected int oldIndex;
	protected Vector3 baseScale;
	protected Vector3 baseSpeed;
	protected float ticks;
	protected bool inTransition;
	
	public void reset()
	{
		index = 0;
		oldIndex = 0;
		inTransition = false;
		
		// Speed varies by up to 20% either way from the base, so a base x of 2 gives 1.6 to 2.4.
		speed = baseSpeed * (1 + Random.Range(-0.2f, 0.2f));
		transform.localScale = baseScale * Random.Range(0.7f, 2.2f);
		
		// decorates needs at least three materials, and only the first one starts visible.
		decorates[0].color = Color.white;
		decorates[1].color = clearColor;
		decorates[2].color = clearColor;
	}
	
	// Use this for initialization
	void Start ()
	{
		baseScale = transform.localScale;
		baseSpeed = speed;
		
		index = 0;
		oldIndex = 0;
		
		speed = baseSpeed * (1 + Random.Range(-0.2f, 0.2f));
		transform.localScale = baseScale * Random.Range(0.7f, 2.2f);
		
		decorates[0].color = Color.white;
		decorates[1].color = clearColor;
		decorates[2].color = clearColor;
		
		registerEvents();
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.Translate(speed * Time.deltaTime, Space.Self);
		
		// The test uses screen pixels, so buffer is a pixel margin past the right edge.
		if (Camera.main.WorldToScreenPoint(transform.position).x >= Screen.width + buffer)
		{
			transform.localPosition = oldPos;
		}
				
		if (inTransition)
		{
			ticks += Time.deltaTime;
			if (ticks >= transitTime)
			{
				inTransition = false;
				decorates[index].color = Color.white;
				decorates[oldIndex].color = clearColor;
			}
			else
			{
				decorates[index].color = Color.Lerp(clearColor, Color.white, ticks / transitTime);
				decorates[oldIndex].color = Color.Lerp(Color.white, clearColor, ticks / transitTime);
			}
		}
	}
	
	private void registerEvents()
	{
		MainLogic.Events.register(Dratetix.EventName.EnvironmentUpdate, onDecorateUpdate);
	}
	
	private void onDecorateUpdate(object sender, object args)
	{
		if (inTransition)
		{
			decorates[oldIndex].color = clearColor;
		}
		oldIndex = index;
		// The index wraps around, so with three materials the looks cycle 0, 1, 2, 0.
		index = (index + 1) % decorates.Length;
		ticks = 0f;
		inTransition = true;
	}
}
