/*
 * Generic interpolation between two values of T, driven by a float factor t.
 */
using UnityEngine;

namespace Dratetix
{
	public interface IAnimator<T>
	{
		T      interpolate( T fromValue, T toValue, float t );
	}

	/// <summary>
	/// Linear implementation of parameter animator for Float type.
	/// </summary>
	public class LinearFloatAnimator : IAnimator<float>
	{
		public float interpolate(float fromValue, float toValue, float t)
		{
			return Mathf.Lerp(fromValue, toValue, t);
		}
	};

	/// <summary>
	/// Linear implementation of parameter animator for Vector2 type.
	/// </summary>
	public class LinearVector2Animator : IAnimator<Vector2>
	{
		public Vector2 interpolate(Vector2 fromValue, Vector2 toValue, float t)
		{
			return Vector2.Lerp(fromValue, toValue, t);
		}
	};

	/// <summary>
	/// Linear implementation of parameter animator for Vector3 type.
	/// </summary>
	public class LinearVector3Animator : IAnimator<Vector3>
	{
		public Vector3 interpolate(Vector3 fromValue, Vector3 toValue, float t)
		{
			return Vector3.Lerp(fromValue, toValue, t);
		}
	};

	/// <summary>
	/// Linear implementation of parameter animator for Color type.
	/// </summary>
	public class LinearColorAnimator : IAnimator<Color>
	{
		public Color interpolate(Color fromValue, Color toValue, float t)
		{
			return Color.Lerp(fromValue, toValue, t);
		}
	};
}
