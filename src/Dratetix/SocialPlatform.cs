/*
 * Share targets with explicit int values: Facebook is 0, Twitter is 1 and Wechat is 2.
 */
using UnityEngine;

namespace Dratetix
{
  public enum SocialPlatform : int
  {
    Facebook = 0,
    Twitter = 1,
    Wechat = 2
  }
}
