/*
 * Time-driven tween of a T value between two end points, with the curve's shape supplied by an
 * IAnimator. Callers advance it each frame with progress, or jump with setTime or setPercent. Each
 * of these stores its result as CurrentValue, and progress also keeps the previous value. With
 * looping on, time wraps around the duration; otherwise it is clamped at the ends.
 */
using UnityEngine;

namespace Dratetix
{
	public class ParamAnimation<T>
	{
		protected float time;
		protected float duration = 1f;
		
		protected T fromValue;
		protected T toValue;
		protected T current;
		protected T prev;
		
		protected IAnimator<T> animator;
		protected bool looping;
		protected bool done;

		public ParamAnimation(T fromValue, T toValue, float duration, IAnimator<T> animator)
		{
			this.fromValue = fromValue;
			this.toValue = toValue;
			this.current = default(T);
			this.prev = default(T);
			this.duration = duration;
			this.time = 0f;
			this.animator = animator;
		}
		
		public float Time 
		{
			get 
			{
				return time;
			}
		}

		public float Duration 
		{
			get 
			{
				return duration;
			}
		}

		public bool Looping 
		{
			get 
			{
				return looping;
			}
			set 
			{
				looping = value;
			}
		}

		/// <summary>
		/// With looping on, time wraps past duration, so this is true only when time lands exactly
		/// on duration.
		/// </summary>
		public bool Completed 
		{
			get 
			{
				return time >= duration;
			}
		}

		public T CurrentValue 
		{
			get 
			{
				return current;
			}
		}
		
		public T PrevValue 
		{
			get 
			{
				return prev;
			}
		}
		
		public IAnimator<T> switchAnimator(IAnimator<T> animator)
		{
			IAnimator<T> result = this.animator;
			
			this.animator = animator;
			
			return result;
		}

		public void switchEndPoints()
		{
			T tempValue = fromValue;
			
			fromValue = toValue;
			toValue = tempValue;
		}

		public void reset()
		{
			time = 0f;
			done = false;
		}
		
		public void reset(T newFrom, T newTo, float newDuration)
		{
			time = 0f;
			done = false;
			
			fromValue = newFrom;
			toValue = newTo;
			duration = newDuration;
		}
		
		/// <summary>
		/// Make a progression in this animation.
		/// </summary>
		/// <param name="deltaTime">Delta time.</param>
		/// <returns>Returns the current value of the parameter.</returns>
		public T progress(float deltaTime)
		{
			prev = current;
			
			if(looping)
			{
				time += deltaTime;

				// On a wrapping frame, time restarts past zero, yet this frame yields the end
				// value. With duration 2, time 1.5 and delta 1, time becomes 0.5 and the result is
				// toValue.
				if(time > duration)
				{
					time -= duration;
					
					current = animator.interpolate(fromValue, toValue, 1f);
				}
				else if(time < 0f)
				{
					// A negative delta wraps backwards, and this frame yields the start value.
					time += duration;
					
					current = animator.interpolate(fromValue, toValue, 0f);
				}
				else
				{
					current = animator.interpolate(fromValue, toValue, time / duration);
				}
			}
			else
			{
				time = Mathf.Clamp(time + deltaTime, 0f, duration);
				
				current = animator.interpolate(fromValue, toValue, time / duration);
			}
			
			return current;
		}
		
		public T setTime(float time)
		{
			this.time = Mathf.Clamp(time, 0f, duration);
			
			return current = animator.interpolate(fromValue, toValue, this.time / duration);
		}
		
		public T setPercent(float percent)
		{
			// Percent is clamped to 0..1, so 0.5 with duration 2 sets time to 1.
			time = duration * Mathf.Clamp(percent, 0f, 1f);
			
			return current = animator.interpolate(fromValue, toValue, time / duration);
		}
	}
}
