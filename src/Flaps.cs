/*
 * Switches a rigidbody between kinematic and physics-driven; turnOn hands it to physics.
 */
using UnityEngine;

public class Flaps : MonoBehaviour 
{
	protected Vector3 oldPos;
	
	// Use this for initialization
	void Start () 
	{
		oldPos = rigidbody.position;
	}
	
	public void reset()
	{
		
	}
	
	public void toggleRigidbody(bool turnOn)
	{
		rigidbody.isKinematic = !turnOn;
	}
}
