/*
 * Blends a color out and back over t.
 */
using UnityEngine;

namespace Dratetix
{
	public class ZigZagColorAnimator : IAnimator<Color>
	{
		#region implemented abstract members of IAnimator[Color]

		/// <summary>
		/// t from 0 to 0.5 runs from fromValue to toValue, then back. t = 0.25 gives the midpoint,
		/// and t = 1 returns fromValue.
		/// </summary>
		public Color interpolate (Color fromValue, Color toValue, float t)
		{
			if (t < 0.5f)
			{
				return Color.Lerp(fromValue, toValue, t / 0.5f);
			}
			else
			{
				return Color.Lerp(toValue, fromValue, (t - 0.5f) / 0.5f);
			}
		}

		#endregion
	}

}// namespace Dratetix
