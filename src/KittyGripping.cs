/*
 * Mouse dragging spins both kitty transforms together about the world up axis, opposite to the
 * horizontal mouse movement.
 */
using UnityEngine;

public class KittyGripping : MonoBehaviour
{
    public Transform cat01;
    public Transform cat02;
	private void OnMouseDrag()
	{
		float x = Input.GetAxis("Mouse X");
		cat01.Rotate(Vector3.up * x * (-10),Space.World);
		cat02.Rotate(Vector3.up * x * (-10),Space.World);
	}
}
