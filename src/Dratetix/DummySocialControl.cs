/*
 * No-op social control: both methods do nothing, so posts are silently dropped.
 */
using UnityEngine;

namespace Dratetix
{
	public class DummySocialControl : PersistentSingleton<DummySocialControl>, ISocialControl
	{
		public void initialize()
		{
			
		}
		
		public void post(SocialPlatform platform, string msg, Texture2D img)
		{
			
		}
	}
}
