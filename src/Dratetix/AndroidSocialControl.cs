/*
 * Shares a message and image through an Android share intent via AndroidSocialGate. The platform
 * argument is ignored.
 */
using UnityEngine;

namespace Dratetix
{
	public class AndroidSocialControl : PersistentSingleton<AndroidSocialControl>, ISocialControl
	{
		private bool initialized = false;
		
		public void initialize()
		{
			if(!initialized)
			{
				initialized = true;
			}
		}
		
		public void post(SocialPlatform platform, string msg, Texture2D img)
		{
			AndroidSocialGate.StartShareIntentWithSubject("Share...", msg, msg, img, string.Empty);
		}
	}
}
