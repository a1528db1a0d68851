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
}
