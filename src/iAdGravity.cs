/*
 * The vertical screen edge for an ad: TOP is 0 and BOTTOM is 1.
 */
using UnityEngine;


public enum iAdGravity
{
	TOP,
	BOTTOM
}
