/*
 * Eased interpolators for float, Vector2, Vector3 and Color. The Power ones feed t raised to a
 * fixed power into Lerp. The InvPower ones feed one minus that value, so they run from toValue
 * back to fromValue.
 */
using UnityEngine;

namespace Dratetix
{
	public class PowerFloatAnimator : IAnimator<float>
	{
		protected float power;
		
		/// <summary>
		/// Power 1 gives a straight line; above 1 the motion starts slowly, and below 1 it starts
		/// quickly. With power 2 and t 0.5, the Lerp factor is 0.25.
		/// </summary>
		public PowerFloatAnimator(float power)
		{
			this.power = power;
		}
		
		public float interpolate(float fromValue, float toValue, float t)
		{
			// Lerp clamps its factor to 0..1, so factors beyond the end points hold at them.
			return Mathf.Lerp(fromValue, toValue, Mathf.Pow(t, power));
		}
	}

	public class PowerVector2Animator : IAnimator<Vector2>
	{
		protected float power;
		
		public PowerVector2Animator(float power)
		{
			this.power = power;
		}
		
		public Vector2 interpolate(Vector2 fromValue, Vector2 toValue, float t)
		{
			return Vector2.Lerp(fromValue, toValue, Mathf.Pow(t, power));
		}
	}

	public class PowerVector3Animator : IAnimator<Vector3>
	{
		protected float power;
		
		public PowerVector3Animator(float power)
		{
			this.power = power;
		}
		
		public Vector3 interpolate(Vector3 fromValue, Vector3 toValue, float t)
		{
			return Vector3.Lerp(fromValue, toValue, Mathf.Pow(t, power));
		}
	}

	public class PowerColorAnimator : IAnimator<Color>
	{
		protected float power;
		
		public PowerColorAnimator(float power)
		{
			this.power = power;
		}
		
		public Color interpolate(Color fromValue, Color toValue, float t)
		{
			return Color.Lerp(fromValue, toValue, Mathf.Pow(t, power));
		}
	}

	/// <summary>
	/// At t 0 this yields toValue, and at t 1 fromValue. With power 2 and t 0.5, the factor is
	/// 0.75.
	/// </summary>
	public class InvPowerFloatAnimator : IAnimator<float>
	{
		protected float power;
		
		public InvPowerFloatAnimator(float power)
		{
			this.power = power;
		}
		
		public float interpolate(float fromValue, float toValue, float t)
		{
			return Mathf.Lerp(fromValue, toValue, 1f - Mathf.Pow(t, power));
		}
	}

	public class InvPowerVector2Animator : IAnimator<Vector2>
	{
		protected float power;
		
		public InvPowerVector2Animator(float power)
		{
			this.power = power;
		}
		
		public Vector2 interpolate(Vector2 fromValue, Vector2 toValue, float t)
		{
			return Vector2.Lerp(fromValue, toValue, 1f - Mathf.Pow(t, power));
		}
	}

	public class InvPowerVector3Animator : IAnimator<Vector3>
	{
		protected float power;
		
		public InvPowerVector3Animator(float power)
		{
			this.power = power;
		}
		
		public Vector3 interpolate(Vector3 fromValue, Vector3 toValue, float t)
		{
			return Vector3.Lerp(fromValue, toValue, 1f - Mathf.Pow(t, power));
		}
	}

	public class InvPowerColorAnimator : IAnimator<Color>
	{
		protected float power;
		
		public InvPowerColorAnimator(float power)
		{
			this.power = power;
		}
		
		public Color interpolate(Color fromValue, Color toValue, float t)
		{
			return Color.Lerp(fromValue, toValue, 1f - Mathf.Pow(t, power));
		}
	}
}
