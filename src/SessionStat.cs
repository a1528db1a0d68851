/// <summary>
/// Session totals for score, combo and course. reset clears all of them, highscore included.
/// </summary>
public struct SessionStat
{
	public float score;
	public float highscore;
	public int combo;
	public int maxCombo;
	public int course;
	public bool isNewHighscore;

	public void reset ()
	{
		score = 0f;
		highscore = 0f;
		combo = 0;
		maxCombo = 0;
		course = 0;
		isNewHighscore = false;
	}
}
