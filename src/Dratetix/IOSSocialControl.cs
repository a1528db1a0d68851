/*
 * Social control whose methods are empty, so initializing and posting have no effect.
 */
using UnityEngine;

namespace Dratetix
{
	public class IOSSocialControl : PersistentSingleton<IOSSocialControl>, ISocialControl
	{
		private bool initialized;
		
		public void initialize()
		{
		}
		
		public void post(SocialPlatform platform, string msg, Texture2D img)
		{
		}
	}
}
