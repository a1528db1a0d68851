/*
 * Nine screen anchors in row-major order, from 0 at the upper left to 8 at the lower right.
 */
using UnityEngine;

public enum ScreenPosition
{
  UpperLeft=0, UpperMiddle, UpperRight,
  Left,        Middle,      Right,
  LowerLeft,   LowerMiddle, LowerRight
};
