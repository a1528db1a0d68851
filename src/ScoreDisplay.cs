/*
 * Animates the total score and the current round's score on screen. MainLogic's UpdateScore event
 * carries two kinds of call, told apart by a bool sender. A round update counts the round text up
 * to a new value, and a commit counts the total up by that value and hides the round text. Update
 * advances each running animation only while the game is running, and ResetEnd zeroes everything.
 */
using UnityEngine;
using System.Text;
using Dratetix;

public class ScoreDisplay : MonoBehaviour
{
    public GUIText scoreText;
    public GUIText roundScoreText;
    
    private float animTime = 0.5f;
    private float currentScore;
    /// <summary>
    /// Latest round value, held until a commit adds it to the total.
    /// </summary>
    private float scoreIncrement;
    private float currentRoundScore;
    
    private bool updatingScore;
    private bool updatingRoundScore;
    
    private StringBuilder textBuilder;
    
    private ParamAnimation<float> scoreAnim;
    private ParamAnimation<float> roundScoreAnim;
    
    void Start()
    {
        registerEvents();
        
        GUITexture[] texBGs = gameObject.GetComponentsInChildren<GUITexture>();
        foreach (GUITexture tex in texBGs)
        {
            AdjustUI.adjust(tex);
        }
        
        AdjustUI.adjust(scoreText);
        AdjustUI.adjust(roundScoreText);
        
        // The round text stays hidden until the first round update.
        roundScoreText.gameObject.SetActive(false);
        
        scoreAnim = new ParamAnimation<float>(0f, 0f, animTime, new LinearFloatAnimator());
        roundScoreAnim = new ParamAnimation<float>(0f, 0f, animTime, new LinearFloatAnimator());
        
        textBuilder = new StringBuilder();
    }
    
    void Update()
    {
        // While the game is not running, animations pause where they are rather than skipping
        // ahead.
        if (MainLogic.getInstance().GameRunning)
        {
            if (updatingScore)
            {
                currentScore = scoreAnim.progress(Time.deltaTime);
                
                // Setting Length to 0 empties the shared builder before each new text.
                textBuilder.Length = 0;
                // The cast truncates, so 12.7 shows as 12.
                textBuilder.Append((int) currentScore);
                scoreText.text = textBuilder.ToString();
                
                if (scoreAnim.Completed)
                {
                    updatingScore = false;
                }
            }
            
            if (updatingRoundScore)
            {
                currentRoundScore = roundScoreAnim.progress(Time.deltaTime);
                
                textBuilder.Length = 0;
                textBuilder.Append("+");
                textBuilder.Append((int) currentRoundScore);
                roundScoreText.text = textBuilder.ToString();
                
                if (roundScoreAnim.Completed)
                {
                    updatingRoundScore = false;
                }
            }
        }
    }
    
    private void registerEvents()
    {
        MainLogic.Events.register(EventName.ResetEnd, onResetEnd);
        MainLogic.Events.register(EventName.UpdateScore, updateScore);
    }
    
    private void reset()
    {
        currentScore = 0;
        scoreIncrement = 0;
        
        currentRoundScore = 0;
        
        updatingScore = false;
        updatingRoundScore = false;
        
        scoreText.text = "0";
        roundScoreText.text = "+0";
        roundScoreText.gameObject.SetActive(false);
    }
    
    private void onResetEnd(object sender, object args)
    {
        reset();
    }
    
    // Black magic here.
    private void updateScore(object sender, object args)
    {
        // sender must be a boxed bool: true commits, and false sets the round value from args,
        // which must be a boxed float. Example: a round update with 30 counts the round text from
        // +0 to +30. A commit with a total of 100 then counts from 100 to 130 and clears the
        // increment. If another commit arrives before that count finishes, setPercent(1f) first
        // jumps currentScore to 130, so the new count starts there.
        if ((bool)sender)
        {
            // A commit during the last one's animation goes on from where that one ends.
            if (updatingScore)
            {
                currentScore = scoreAnim.setPercent(1f);
                updatingScore = false;
            }
            if (!updatingScore)
            {
                scoreAnim.reset(currentScore, currentScore + scoreIncrement, animTime);

                currentRoundScore = 0;
                roundScoreText.text = "0";
                roundScoreText.gameObject.SetActive(false);
                
                scoreIncrement = 0;                
                updatingScore = true;
            }
        }
        else
        {
            // args replaces the pending increment rather than adding to it. The round count starts
            // from the value already shown.
            scoreIncrement = (float) args;
            roundScoreAnim.reset(currentRoundScore, scoreIncrement, animTime);
            roundScoreText.gameObject.SetActive(true);
            updatingRoundScore = true;
        }
    }
}
