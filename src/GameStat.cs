/*
 * Snapshot of the player's saved progress read from Unity's PlayerPrefs: fruit counters by kind,
 * cakes passed, an achievements value, an unlocked-cat total and one unlock flag per cat. Fields
 * hold nothing until readLocal fills them, and because this is a struct each copy keeps its own
 * values, so a copy taken before readLocal stays at zero and false.
 */
using UnityEngine;
using Dratetix;

public struct GameStat
{
	/****************************************
	 * Stat Data Field
	 * *************************************/

	public int totalFruitEaten;
	public int totalAppleEaten;
	public int totalBananaEaten;
	public int totalKiwiEaten;
	public int totalOrangeEaten;
	public int totalPapayaEaten;
	public int totalPineappleEaten;
	public int totalWatermelonEaten;
	public int totalCakePassed;
	public int achievements;
	/// <summary>
	/// Read from its own key rather than counted from the ten flags below.
	/// </summary>
	public int totalCatUnlocked;

	public bool chocoUnlocked;
	public bool vanillaUnlocked;
	public bool mrWhiteUnlocked;
	public bool holaUnlocked;
	public bool puddinUnlocked;
	public bool luckyUnlocked;
	public bool sushiUnlocked;
	public bool panUnlocked;
	public bool batcatUnlocked;
	public bool gingerUnlocked;

	/****************************************
	 * Stat Data Method
	 * *************************************/

	public void readLocal ()
	{
		// PlayerPrefs.GetInt returns 0 for a key that was never saved, so a fresh install reads
		// every counter as 0.
		totalFruitEaten = PlayerPrefs.GetInt ("TotalFruitEaten");
		totalAppleEaten = PlayerPrefs.GetInt ("TotalAppleEaten");
		totalBananaEaten = PlayerPrefs.GetInt ("TotalBananaEaten");
		totalKiwiEaten = PlayerPrefs.GetInt ("TotalKiwiEaten");
		totalOrangeEaten = PlayerPrefs.GetInt ("TotalOrangeEaten");
		totalPapayaEaten = PlayerPrefs.GetInt ("TotalPapayaEaten");
		totalPineappleEaten = PlayerPrefs.GetInt ("TotalPineappleEaten");
		totalWatermelonEaten = PlayerPrefs.GetInt ("TotalWatermelonEaten");
		totalCakePassed = PlayerPrefs.GetInt ("TotalCakePassed");
		achievements = PlayerPrefs.GetInt ("Achievements");
		totalCatUnlocked = PlayerPrefs.GetInt ("TotalCatUnlocked");
		// Only a stored 1 means unlocked; a missing key or any other integer reads as false.
		chocoUnlocked = PlayerPrefs.GetInt ("ChocoUnlocked") == 1;
		vanillaUnlocked = PlayerPrefs.GetInt ("VanillaUnlocked") == 1;
		mrWhiteUnlocked = PlayerPrefs.GetInt ("MrWhiteUnlocked") == 1;
		holaUnlocked = PlayerPrefs.GetInt ("HolaUnlocked") == 1;
		puddinUnlocked = PlayerPrefs.GetInt ("PuddinUnlocked") == 1;
		luckyUnlocked = PlayerPrefs.GetInt ("LuckyUnlocked") == 1;
		sushiUnlocked = PlayerPrefs.GetInt ("SushiUnlocked") == 1;
		panUnlocked = PlayerPrefs.GetInt ("PanUnlocked") == 1;
		batcatUnlocked = PlayerPrefs.GetInt ("BatcatUnlocked") == 1;
		gingerUnlocked = PlayerPrefs.GetInt ("GingerUnlocked") == 1;
	}
}
