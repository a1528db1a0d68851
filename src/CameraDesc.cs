/*
 * Serializable camera state holding a pan offset, an angle and a zoom value.
 */
using UnityEngine;

[System.Serializable]
public struct CameraDesc
{
	public Vector3 pan;
	public float angle;
	public float zoom;
}
