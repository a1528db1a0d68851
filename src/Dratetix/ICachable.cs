/*
 * Contract for objects kept in a cache: an activity flag, a way to set it, and a reset hook.
 */
using UnityEngine;

namespace Dratetix
{
  public interface ICachable
  {
    bool IsActive{ get; }

    void setActive( bool active );

    void reset();
  };
}
