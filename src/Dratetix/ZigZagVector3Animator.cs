/*
 * Three-phase interpolators over quarters 0.25, 0.5 and 0.25 of t. The Vector3 one goes from zero
 * to fromValue, on to toValue, then back to zero. The boolean one shows fromValue, then toValue,
 * then fromValue.
 */
using UnityEngine;

namespace Dratetix
{
	public class ZigZagVector3Animator : IAnimator<Vector3>
	{
		public Vector3 interpolate(Vector3 fromValue, Vector3 toValue, float t)
		{
			if(t < 0.25f)
			{
				return Vector3.Lerp(Vector3.zero, fromValue, t / 0.25f);
			}
			else if(t < 0.75f)
			{
				return Vector3.Lerp(fromValue, toValue, (t - 0.25f) / 0.5f);
			}
			else
			{
				return Vector3.Lerp(toValue, Vector3.zero, (t - 0.75f) / 0.25f);
			}
		}
	}

	public class ZigZagBooleanAnimator : IAnimator<bool>
	{
		public bool interpolate(bool fromValue, bool toValue, float t)
		{
			if(t < 0.25f)
			{
				return fromValue;
			}
			else if(t < 0.75f)
			{
				return toValue;
			}
			else
			{
				return fromValue;
			}
		}
	}
}
