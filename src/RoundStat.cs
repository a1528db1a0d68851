/// <summary>
/// Per-round tally of score, box and fruit outcomes and forward and backward rotation steps; reset
/// zeroes every field.
/// </summary>
public struct RoundStat
{
   	public float score;
   	public bool ateFruit;
	public bool hitBox;
	public bool enterBox;
	public bool throughBox;
	public int rotateFwdStepCount;
	public int rotateBakStepCount;

	public void reset ()
	{
		score = 0f;
		ateFruit = false;
		hitBox = false;
		enterBox = false;
		throughBox = false;
		rotateFwdStepCount = 0;
		rotateBakStepCount = 0;
	}
}
