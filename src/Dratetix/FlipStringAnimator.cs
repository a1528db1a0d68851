/*
 * Switches a string all at once instead of blending it: interpolate returns the source text until
 * t is approximately 1, then the destination. At t = 0.99 it still returns fromValue.
 */
using UnityEngine;

namespace Dratetix {
	/**
	 * An animator that flips between a set of strings
	 **/
	public class FlipStringAnimator : IAnimator<string>
	{
		public FlipStringAnimator() {}
		
		/**
		 * Flips the textmesh as the specified time goes by.
		 * @param fromValue The source text.
		 * @param toValue The destination text.
		 * @param t The interpolation parameter.
		 * @return The resulted string.
		 **/
		public string interpolate(string fromValue, string toValue, float t)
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
