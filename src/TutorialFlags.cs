using UnityEngine;

using Dratetix;

/// <summary>
///  bit flags for tutorial triggers
/// </summary>
public static class TutorialFlags {
	public static readonly int TUT_SHOW_INTRO = 1;
	public static readonly int TUT_SHOW_SLIDE = 1 << 1;
	public static readonly int TUT_SHOW_JUMP = 1 << 2;
	public static readonly int TUT_RETRY_LAST = 1 << 3;
	
	public static void Start(){
		if (!PlayerPrefs.HasKey("TutorialFlags")) {
			PlayerPrefs.SetInt("TutorialFlags", TUT_SHOW_INTRO | TUT_SHOW_SLIDE | TUT_SHOW_JUMP);
		}
	}
	
	/// <summary>
	///  Set all tutorial flags to false
	/// </summary>
	public static void clearFields() {
		PlayerPrefs.SetInt("TutorialFlags", 0);
	}
	
	/// <summary>
	///  Check if a field of interest is set (regardless of reset or increment)
	/// </summary>
	/// <param name="fieldOfInterest">Field of interest.</param>
	public static bool getField(int fieldOfInterest) {
		return (PlayerPrefs.GetInt("TutorialFlags") & fieldOfInterest) != 0;
	}
	
	/// <summary>
	///  Set as true a field of interest
	/// </summary>
	/// <param name="fieldOfInterest">Field of interest.</param>
	public static void setFieldT(int fieldOfInterest) {
		PlayerPrefs.SetInt("TutorialFlags", PlayerPrefs.GetInt("TutorialFlags") | fieldOfInterest);
	}
	
	/// <summary>
	///  Set as false a field of interest
	/// </summary>
	/// <param name="fieldOfInterest">Field of interest.</param>
	public static void setFieldF(int fieldOfInterest) {
		PlayerPrefs.SetInt("TutorialFlags", PlayerPrefs.GetInt("TutorialFlags") & ~fieldOfInterest);
	}
	
	/// <summary>
	///  Toggle a field of interest
	/// </summary>
	/// <param name="fieldOfInterest">Field of interest.</param>
	public static void toggleField(int fieldOfInterest) {
		PlayerPrefs.SetInt("TutorialFlags", PlayerPrefs.GetInt("TutorialFlags") ^ fieldOfInterest);
	}
}
