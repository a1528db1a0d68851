/*
 * Shows a pooled score label that rises in screen pixels and fades over lifeTime, then raises
 * FloatScoreExpired so its owner can reclaim it; reset hides it and restores full colour.
 */
using UnityEngine;
using Dratetix;

public class FloatScore : MonoBehaviour, ICachable 
{
	public float speed = 10f;
	
	public float lifeTime = 1.5f;
	
	public float originSize = 30f;
	
	private bool initialized = false;
	private bool displaying = false;
	
	private float ticks;

	private Color baseColor;
	private Color clearColor;
	
	private Vector2 tempPos;
	private Color tempColor;
	
	public bool IsActive
	{
		get { return displaying; }
	}
	
	public void setActive (bool active) 
	{
	
	}
	
	public void reset()
	{		
		// Done once: after AdjustUI, speed scales with font size, so a font of 60 against
		// originSize 30 doubles speed 10 to 20.
		if (!initialized)
		{
			AdjustUI.adjust(guiText);
			speed *= guiText.fontSize / originSize;
			
			baseColor = guiText.color;
			clearColor = baseColor;
			clearColor.a = 0;
			
			initialized = true;
		}
		
		displaying = false;	
		ticks = 0;
		
		guiText.color = baseColor;
		
		gameObject.SetActive(false);
	}
	
	public void display(Vector3 pos, string score)
	{
		gameObject.SetActive(true);
		
		// The world position becomes a screen-pixel offset for the label.
		guiText.pixelOffset = (Vector2)Camera.main.WorldToScreenPoint(pos);
		guiText.text = score;
		displaying = true;
	}
	
	void Update () 
	{	
		if (displaying)
		{
			tempPos = guiText.pixelOffset;
			tempPos.y += speed * Time.deltaTime;
			guiText.pixelOffset = tempPos;
			
			ticks += Time.deltaTime;
			
			tempColor = guiText.color;
			// Alpha falls linearly, reaching 0.5 at 0.75 seconds of a 1.5-second life.
			tempColor.a = Mathf.Lerp(1, 0, ticks / lifeTime);
			guiText.color = tempColor;
			
			if (ticks >= lifeTime)
			{
				guiText.color = clearColor;
				
				MainLogic.Events.trigger(EventName.FloatScoreExpired, this, this);
			}
		}
	}
}
