/*
 * Shows the bottom panel with only a restart button on game over, or only a resume button on
 * pause. It hides the panel on reset and on resume, and it starts hidden once it has registered
 * its handlers.
 */
using UnityEngine;
using Dratetix;

public class LowerDisplay : MonoBehaviour
{
    public GameObject restartButton;
    public GameObject resumeButton;
    
    void Start()
    {
        registerEvents();
        gameObject.SetActive(false);
    }
    
    private void reset()
    {
        gameObject.SetActive(false);
    }
    
    private void registerEvents()
    {
        MainLogic.Events.register(EventName.GameOver, onGameOver);
        MainLogic.Events.register(EventName.ResetEnd, onResetEnd);
        MainLogic.Events.register(EventName.GamePaused, onGamePaused);
        // GameResumed is handled by onResetEnd, which hides the panel.
        MainLogic.Events.register(EventName.GameResumed, onResetEnd);
    }
    
    private void onGameOver(object sender, object args)
    {
        gameObject.SetActive(true);
        restartButton.SetActive(true);
        resumeButton.SetActive(false);
    }
    
    private void onResetEnd(object sender, object args)
    {
        reset();
    }
    
    private void onGamePaused(object sender, object args)
    {
        gameObject.SetActive(true);
        restartButton.SetActive(false);
        resumeButton.SetActive(true);
    }
    
    private void onGameResumed(object sender, object args)
    {
        reset();
    }
}
