/*
 * Plays the cat's sound effects in response to MainLogic events, subscribing in Start. The run,
 * jump, hit, fall and win groups play in a shuffled round-robin order: each group gets a random
 * permutation of its indices once, and a cursor walks that permutation, wrapping at the end. Slide
 * and fail sounds are picked at random on each play, and single effects come from fixed slots in
 * sounds.
 */
using UnityEngine;

using Dratetix;

public class KittySound : MonoBehaviour {
	public AudioSource[] sounds;
	public AudioSource[] fallSfx;
	public AudioSource[] failSfx;
	public AudioSource[] runSfx;
	public AudioSource[] jumpSfx;
	public AudioSource[] slideSfx;
	public AudioSource[] winSfx;
	public AudioSource[] hitSfx;

	protected static readonly int SOUND_MEOW_BEGIN = 0;	
	protected static readonly int SOUND_MEOW_END = 3;
	protected static readonly int SOUND_SLIDE = 4;
	protected static readonly int SOUND_BUMP_BOX = 5;
	/// <summary>
	/// Slots in the sounds array; with eat-fruit at 6 and landing at 7, sounds needs at least eight
	/// entries.
	/// </summary>
	protected static readonly int SOUND_EAT_FRUIT = 6;
	protected static readonly int SOUND_KITTY_LAND = 7;

	/// <summary>
	/// Cursors into the matching shuffle arrays. A group that is played must be non-empty, since
	/// both the lookup and the wrap by Length fail on zero.
	/// </summary>
	protected int runSfxIdx = 0;
	protected int jumpSfxIdx = 0;
	protected int hitSfxIdx = 0;
	protected int fallSfxIdx = 0;
	protected int winSfxIdx = 0;

	protected int[] runIdxShuffle;
	protected int[] jumpIdxShuffle;
	protected int[] hitIdxShuffle;
	protected int[] fallIdxShuffle;
	protected int[] winIdxShuffle;


	// Use this for initialization
	void Start () {
		this.registerEvents();

		runIdxShuffle = this.shuffleIndices(runSfx);
		jumpIdxShuffle = this.shuffleIndices(jumpSfx);
		hitIdxShuffle = this.shuffleIndices(hitSfx);
		fallIdxShuffle = this.shuffleIndices(fallSfx);
		winIdxShuffle = this.shuffleIndices(winSfx);
	}

	private void registerEvents()
	{
		// ResetEnd silences every group, while GameOver stops only the running sounds.
		MainLogic.Events.register(EventName.ResetEnd, stopAllSounds);
		MainLogic.Events.register(EventName.GameOver, stopRunning);

		MainLogic.Events.register(EventName.KittyRunBegin, onRunBegin);
		MainLogic.Events.register(EventName.KittyRunEnd, onRunEnd);
		MainLogic.Events.register(EventName.KittyJumpBegin, onJumpBegin);
		MainLogic.Events.register(EventName.KittySlideBegin, onSlideBegin);
		MainLogic.Events.register(EventName.KittyHitBoxBegin, onBumped);
		MainLogic.Events.register(EventName.KittyEatFruit, onEatFruit);
		MainLogic.Events.register(EventName.KittyPreTransitionEnd, onWin);
		MainLogic.Events.register(EventName.KittyLanded, onLanded);
        MainLogic.Events.register(EventName.KittyLandOnCake, onLanded);
		MainLogic.Events.register(EventName.KittyFallen, onFallen);
        MainLogic.Events.register(EventName.KittyMissBox, onFailed);
	}

	/// <summary>
	/// Returns a random permutation of 0..Length-1 by starting from the identity and doing Length
	/// random swaps, which keep every index exactly once. For three sounds, [0,1,2] with positions
	/// 0 and 2 swapped gives [2,1,0]. An empty array returns empty without reaching the modulo.
	/// </summary>
	private int[] shuffleIndices(AudioSource[] src)
	{
		int[] idx = new int[src.Length];

		for (int i = 0; i < src.Length; i++) {
			idx[i] = i;
		}

		for (int i = 0; i < idx.Length; i++) {
			int p1 = (int)(Random.value * 100) % idx.Length;
			int p2 = (int)(Random.value * 100) % idx.Length;

			int temp = idx[p1];
			idx[p1] = idx[p2];
			idx[p2] = temp;
		}

		return idx;
	}

	private void stopAllSounds(object sender, object args)
	{
		for (int i = 0; i < sounds.Length; i++) {
			sounds[i].Stop();
		}

		foreach (AudioSource a in fallSfx) {
			a.Stop();
		}

		foreach (AudioSource a in failSfx) {
			a.Stop();
		}

		foreach (AudioSource a in runSfx) {
			a.Stop();
		}

		foreach (AudioSource a in jumpSfx) {
			a.Stop();
		}

		foreach (AudioSource a in slideSfx) {
			a.Stop();
		}

		foreach (AudioSource a in winSfx) {
			a.Stop();
		}

		foreach (AudioSource a in hitSfx) {
			a.Stop();
		}
	}

	private void stopRunning(object sender, object args)
	{
		foreach (AudioSource a in runSfx) {
			a.Stop();
		}
	}

	private void onRunBegin(object sender, object args)
	{
		// The cursor is not advanced here, so onRunEnd stops the same source that was started.
		runSfx[runIdxShuffle[runSfxIdx]].Play();
	}

	private void onRunEnd(object sender, object args)
	{
		runSfx[runIdxShuffle[runSfxIdx]].Stop();

		// Advances after stopping; with three run sounds, the cursor goes 0, 1, 2, 0.
		runSfxIdx = (runSfxIdx + 1) % runSfx.Length;
	}

	private void onJumpBegin(object sender, object args)
	{
		jumpSfx[jumpIdxShuffle[jumpSfxIdx]].Play();

		jumpSfxIdx = (jumpSfxIdx + 1) % jumpSfx.Length;
	}

	private void onSlideBegin(object sender, object args)
	{
		// Picked at random each time, so the same slide sound can repeat.
		slideSfx[(int)(Random.value * 100) % slideSfx.Length].Play();
	}

	private void onBumped(object sender, object args)
	{
		hitSfx[hitIdxShuffle[hitSfxIdx]].Play();

		hitSfxIdx = (hitSfxIdx + 1) % hitSfx.Length;
	}

	private void onEatFruit(object sender, object args)
	{
		sounds[SOUND_EAT_FRUIT].Play();
	}

	private void onLanded(object sender, object args)
	{
		sounds[SOUND_KITTY_LAND].Play();
	}

	private void onWin(object sender, object args)
	{
		winSfx[winIdxShuffle[winSfxIdx]].Play();

		winSfxIdx = (winSfxIdx + 1) % winSfx.Length;
	}

	private void onFailed(object sender, object args)
	{
		failSfx[(int)(Random.value * 100) % failSfx.Length].Play();
	}

	private void onFallen(object sender, object args)
	{
		fallSfx[fallIdxShuffle[fallSfxIdx]].Play();

		fallSfxIdx = (fallSfxIdx + 1) % fallSfx.Length;
	}
}
