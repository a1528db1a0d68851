using UnityEngine;

/// <summary>
///  Adjusts UI components properties according to screen width
/// </summary>
public class AdjustUI {
	private static float guiScale = 1f;
	private static float xOffset;
	private static Rect tempInset;
	private static Vector2 tempOffset;
	private static bool initialized;
	
	public static void initialize(){
		float baseWidth = 1024;
		float baseHeight = 768;
		float baseAspectRatio = baseWidth / baseHeight;
		guiScale = Screen.height / baseHeight;
		xOffset = (Screen.width - (Screen.height * baseAspectRatio)) / 2;
		tempInset = new Rect();
		tempOffset = Vector2.zero;
		initialized = true;
	}
	
	/// <summary>
	///  Adjust properties of an image according to screen width
	/// </summary>
	/// <param name="image">Image.</param>
	public static void adjust(GUITexture image){
		if (!initialized){ initialize(); }
		tempInset = image.pixelInset;
		tempInset.x = (tempInset.x * guiScale) + xOffset;
		tempInset.y *= guiScale;
		tempInset.width *= guiScale;
		tempInset.height *= guiScale;
		image.pixelInset = tempInset;
	}
	
	/// <summary>
	///  Adjust properties of a text according to screen width
	/// </summary>
	/// <param name="text">Text.</param>
	public static void adjust(GUIText text){
		if (!initialized){ initialize(); }
		text.fontSize = (int)(text.fontSize * guiScale);
		tempOffset = text.pixelOffset;
		tempOffset.x = (tempOffset.x * guiScale) + xOffset;
		tempOffset.y *= guiScale;
		text.pixelOffset = tempOffset;	
	}
	
	/// <summary>
	///  Adjust properties of an image according to screen width without recomputing the x-coordinate (the image is centered)
	/// </summary>
	/// <param name="image">Image.</param>
	public static void uniformAdjust(GUITexture image){
		if (!initialized){ initialize(); }
		tempInset = image.pixelInset;
		tempInset.width *= guiScale;
		tempInset.height *= guiScale;
		tempInset.x = -tempInset.width/2;
		tempInset.y = -tempInset.height/2;
		image.pixelInset = tempInset;
	}
	
	/// <summary>
	///  Adjust properties of a text according to screen width (without recomputing the offset)
	/// </summary>
	/// <param name="text">Text.</param>
	public static void uniformAdjust(GUIText text){
		if (!initialized){ initialize(); }
		text.fontSize = (int)(text.fontSize * guiScale);
	}
}
