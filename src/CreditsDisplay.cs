/*
 * Shows one credit page at a time by giving it the display color and making the other pages
 * transparent. nextPage and prevPage step through the array and switch the navigation buttons so
 * neither can step past an end. OnEnable rewinds to the first page each time the panel is
 * activated, so reopening it starts from page zero.
 */
using UnityEngine;

public class CreditsDisplay : MonoBehaviour {
	public GUITexture[] pages;					// credit pages
	public GUITexture panel;					// panel
	public GameObject nextBtn;					// next button
	public GameObject prevBtn;					// previous button
	
	// shared colors
	protected static Color displayColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	protected static Color clearColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
	
	// internal data
	protected int pageIdx;						// index of current page
	
	/*** Object Methods ***/
	
	private void Start() {
		foreach (var page in pages) {
			AdjustUI.adjust(page);
		}
		
		AdjustUI.adjust(panel);
	}
	
	private void OnEnable() {
		foreach (var page in pages) {
			page.color = clearColor;
		}
		
		pageIdx = 0;
		pages[pageIdx].color = displayColor;
		prevBtn.SetActive(false);
		nextBtn.SetActive(true);
	}
	
	public void nextPage() {
		pages[pageIdx].color = clearColor;
		pageIdx++;
		// Clamps at the last page and hides the next button; with three pages, reaching index 2
		// hides it.
		if (pageIdx >= pages.Length - 1) {
			pageIdx = pages.Length - 1;
			nextBtn.SetActive(false);
		}
		pages[pageIdx].color = displayColor;
		prevBtn.SetActive(true);
	}
	
	public void prevPage() {
		pages[pageIdx].color = clearColor;
		pageIdx--;
		if (pageIdx <= 0) {
			pageIdx = 0;
			prevBtn.SetActive(false);
		}
		pages[pageIdx].color = displayColor;
		nextBtn.SetActive(true);
	}
}
