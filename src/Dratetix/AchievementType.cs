/*
 * Achievement categories: Regular is 0, FeatOfStrength is 1 and Unavailable is 2.
 */
using UnityEngine;

namespace Dratetix
{
  public enum AchievementType
	{
    Regular=0,
    FeatOfStrength=1,
    Unavailable=2
	}
}
