/*
 * At start, hands each assigned GUI texture and text to AdjustUI, using adjust for the plain
 * arrays and uniformAdjust for the uniform ones.
 */
using UnityEngine;

using Dratetix;

public class TitleUI : MonoBehaviour {
	
	public GUITexture[] images;
	public GUITexture[] uniformImages;
	
	public GUIText[] texts;
	public GUIText[] uniformTexts;
	
	/// <summary>
	/// All four arrays must be assigned, since each is iterated without a null check.
	/// </summary>
	void Start ()
	{
		foreach (GUITexture texture in images)
		{
			AdjustUI.adjust(texture);
		}
		
		foreach (GUIText txt in texts)
		{
			AdjustUI.adjust(txt);
		}

		foreach (GUITexture texture in uniformImages)
		{
			AdjustUI.uniformAdjust(texture);
		}
		
		foreach (GUIText txt in uniformTexts)
		{
			AdjustUI.uniformAdjust(txt);
		}
	}
}
