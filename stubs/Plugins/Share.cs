// Stands in for the Android share intent of the social plug-in: prints what it would share.
using UnityEngine;

public static class AndroidSocialGate
{
	public static void StartShareIntentWithSubject(string caption, string message, string subject, Texture2D texture, string packageNamePattern)
	{
		string image = (texture == null) ? "no image" : "image " + texture.name;
		string app = string.IsNullOrEmpty(packageNamePattern) ? "any app" : packageNamePattern;
		Debug.Log("[Share] " + caption + " (" + app + ") subject: " + subject + ", message: " + message + ", " + image);
	}
}
