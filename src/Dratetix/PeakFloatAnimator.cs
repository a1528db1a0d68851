/*
 * Climbs from fromValue to toValue by t 0.5, then returns to fromValue by t 1.
 */
using UnityEngine;

namespace Dratetix
{
	public class PeakFloatAnimator : IAnimator<float>
	{
		public float interpolate(float fromValue, float toValue, float t)
		{
			if(t < 0.5f)
			{
				return Mathf.Lerp(fromValue, toValue, t / 0.5f);
			}
			else
			{
				return Mathf.Lerp(toValue, fromValue, (t - 0.5f) / 0.5f);
			}
		}
	}
}
