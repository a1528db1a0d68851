/*
 * Shows the game-over panel with the highscore. It subscribes to GameOver and ResetEnd, then hides
 * itself at startup. On game over it reveals the score and, for a new record, a badge that pulses
 * while visible; when a reset ends it clears the text and hides everything again.
 */
using UnityEngine;
using Dratetix;

public class HighscoreDisplay : MonoBehaviour 
{
    public GUIText scoreText;
    public GameObject newHighscore;
	protected float scaleAmt;
    
    void Start ()
    {
        // Subscribing happens before the object is deactivated below, so the handlers stay
        // registered while the panel is hidden and can reactivate it.
        registerEvents();
        
        GUITexture[] guiTextures = gameObject.GetComponentsInChildren<GUITexture>();
        foreach (GUITexture texture in guiTextures)
        {
            AdjustUI.adjust(texture);
        }
        
        AdjustUI.adjust(scoreText);
        
        newHighscore.SetActive(false);
        gameObject.SetActive(false);
    }
    
    private void reset()
    {
        scoreText.text = "0";
        newHighscore.SetActive(false);
        gameObject.SetActive(false);
    }
    
    private void registerEvents()
    {
        MainLogic.Events.register(EventName.GameOver, new EventManager.EventHandler(onGameOver));
        MainLogic.Events.register(EventName.ResetEnd, new EventManager.EventHandler(onResetEnd));
    }
    
    private void onGameOver(object sender, object args)
    {
        SessionStat sessionStat = MainLogic.getInstance().sessionStat;

        gameObject.SetActive(true);
        
        if (sessionStat.isNewHighscore)
        {
            newHighscore.SetActive(true);
        }
        
        // This displays the stored highscore field, not a separate per-game score.
        scoreText.text = sessionStat.highscore.ToString();
    }

	void Update()
	{
		if (newHighscore.active)
		{
			// This is a sawtooth over 20 frames: remainder 0 gives .008, and remainder 19 gives
			// .008 - .0057 = .0023, after which the scale snaps back to .008.
			scaleAmt = .008f - (Time.frameCount % 20) * .0003f;
			newHighscore.transform.localScale = new Vector3(scaleAmt, scaleAmt, 0);
		}
	}
    
    private void onResetEnd(object sender, object args)
    {
        reset();
    }
}
