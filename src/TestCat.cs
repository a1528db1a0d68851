/*
 * Logs every collision. When the other collider is tagged as a box front, edge or body, it raises
 * KittyHitBoxBegin through TestControl's events, with the hit GameObject as sender and this
 * component as the argument.
 */
using UnityEngine;


public class TestCat : MonoBehaviour {


	protected const string FRONT_COLLIDER_TAG = "FrontTrigger";
	protected const string DOWN_COLLIDER_TAG = "BottomCollider";
	protected const string EDGE_COLLIDER_TAG = "EdgeCollider";
	protected const string BOX_COLLIDER_TAG = "Box";


	void OnCollisionEnter(Collision other)
	{
		Debug.Log("cat hits " + other.collider.tag);

		switch (other.collider.tag)
		{
		case FRONT_COLLIDER_TAG:
		case EDGE_COLLIDER_TAG:
		case BOX_COLLIDER_TAG:
			TestControl.Events.trigger(Dratetix.EventName.KittyHitBoxBegin, other.collider.gameObject, this);
			break;
		}
	}

}
