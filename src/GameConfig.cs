/*
 * Holds tunable game settings as one serializable class, editable as a single inspector block; the
 * course code reads its lengths, type counts, widths, drop altitude and aging switch through the
 * game logic's config.
 */
using UnityEngine;

[System.Serializable]
public class GameConfig 
{	
	public string kittyDescXml = "kitty_desc";
	public string achievementDescXml = "achievement_desc";
	public string boxDescXml = "box_desc";
	public string playbackDescXml = "kittymusic_gameplay_playback";
	
	public float k = 1000;
	public float minD = 10000;
	public float maxD = 59794;
	
	public float maxScore = 10000;
	public float diffComboRatio = 2;
	public float baseNormalizeCoeff = 1;
	
	public int cakeCacheBase = 50;
	public int cakeCacheStep = 20;
	
	public int boxCacheBase = 5;
	public int boxCacheStep = 5;
	
	public int fruitCacheBase = 5;
	public int fruitCacheStep = 5;
	
	public int courseCacheBase = 5;
	public int courseCacheStep = 5;
	
	public int promptCacheBase = 2;
	public int promptCacheStep = 2;
	
	public int scoreCacheBase = 5;
	public int scoreCacheStep = 5;
	
	public float gravity = -10f;
	public float cakeTargetAltitude = 0;
	public float baseEnvUpdateStep = 40;
	public float latePhaseScore = 1000;
	
	public int minCourseCount = 5;
	/// <summary>
	/// Course.pickLength takes 1 plus the floor of a draw from minCourseLength to maxCourseLength
	/// minus 0.5, so the defaults give lengths 6 to 11.
	/// </summary>
	public int minCourseLength = 5;
	/// <summary>
	/// Also sizes each course's cake array, so no course may be longer than this.
	/// </summary>
	public int maxCourseLength = 11;
	
	/// <summary>
	/// Cake and fruit types are rolled as a 0 to 100 value modulo these counts.
	/// </summary>
	public int cakeTypesNum = 11;

	public int fruitTypesNum = 9;
	
	public float[] baseLengthProb;
	
	public float cakeStartAltitude = -5;
	public float cakeDeathLine = -10;
	public float cakeLifeTime = 30;
	public float boxStartAltitude = 10;
	/// <summary>
	/// Height from which the box and fruit are dropped onto a course.
	/// </summary>
	public float fruitStartAltitude = 10;
	public float kittyStartAltitude = 10;
	public float gameOverAltitude = -10;
		
	public Vector3 startingPoint;
	
	public Vector3 cakeInitVelocity;
	
	public Texture[] kittyTextures;
	
	public Texture[] cakeTextures;
	public Texture[] fruitTextures;
	public Texture[] boxTextures;
	
	public Sprite[] floatTextSprites;
	public Texture[] catUnlockImages;
	public Texture catUnlockLabel;
	public AudioSource[] boxLandSfx;
	
	public float wingedBoxProbBase = 0.3f;
	public float wingedBoxProbEnd = 0.6f;
	public float jumpIntervalBaseInit = 0.5f;
	public float jumpIntervalBaseEnd = 0.3f;
	public float jumpIntervalRangeInit = 0.5f;
	public float jumpIntervalRangeEnd = 0.7f;
	
	/// <summary>
	/// Spacing between cake positions along a course and the unit of its collider size.
	/// </summary>
	public float cakeWidth = 3f;
	
	public float boxWidth = 3f;
	
	public float kittyWidth = 3f;
	
	public bool useDifferentCake = true;
	/// <summary>
	/// When off, courses skip the staggered aging pass and stand at once.
	/// </summary>
	public bool cakeAging = true;
	
	public int comboPerLevel = 5;
	public int maxComboLevel = 5;
	
	public int stepPerScore = 10;
	
	public int failsPerAds = 5;
	
	public float cameraPanTime = 1;
	public float cameraRotateTime = 1;
	public float cameraZoomTime = 1;
}
