/*
 * Social sharing contract that posts a message and an image to a chosen SocialPlatform.
 */
using UnityEngine;

namespace Dratetix
{
  public interface ISocialControl
  {
    void initialize();
    void post( SocialPlatform platform, string msg, Texture2D img );
  }
}
