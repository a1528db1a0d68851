/*
 * Gender values with Female 0, Male 1 and Unknown 2, unlike GoogleMobileAds Gender.
 */
using UnityEngine;

public enum GoogleGenger
{
  Unknown = 2,
  Male = 1,
  Female = 0
}
