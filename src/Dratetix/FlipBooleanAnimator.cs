/*
 * Switches a bool with no in-between state: interpolate returns fromValue for any t not near 1,
 * and toValue at t near 1.
 */
using UnityEngine;

namespace Dratetix {
	/**
	 * Animator that flips between two boolean states.
	 **/
	public class FlipBooleanAnimator : IAnimator<bool>
	{
		public FlipBooleanAnimator() {}
		
		/** \see IAnimator#interpolate(T, T, float) **/
		public bool interpolate(bool fromValue, bool toValue, float t)
		{
			if (Mathf.Approximately(t, 1f))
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
