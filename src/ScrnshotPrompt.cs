/*
 * Fades the screenshot prompt text from white to clear over fadeoutTime and hides the object once
 * the fade completes. The animation is built on the first showPrompt, and each later call restarts
 * it.
 */
using UnityEngine;
using Dratetix;

public class ScrnshotPrompt : MonoBehaviour
{
    public GUITexture mask;
    public GUIText prompt;
    
    public float fadeoutTime = 0.3f;

    private bool initialized;
    private bool showing;
    
    private ParamAnimation<Color> fadeAnim;
    
    
    public void showPrompt()
    {
        if (!initialized)
        {
            initialize();
        }

        fadeAnim.reset();
        gameObject.SetActive(true);
        showing = true;
    }   
    
    public void reset()
    {
        fadeAnim.reset();
        gameObject.SetActive(false);
    }
    
    private void initialize()
    {
        fadeAnim = new ParamAnimation<Color>(Color.white, Color.clear, fadeoutTime, new PowerColorAnimator(2));
        AdjustUI.adjust(prompt);
        
        initialized = true;
    }
    
    private void Update()
    {
        if (showing)
        {
            fadeAnim.progress(Time.deltaTime);
            // CurrentValue is read after progress has advanced it for this frame.
            prompt.color = fadeAnim.CurrentValue;
            
            if (fadeAnim.Completed)
            {
                showing = false;
                gameObject.SetActive(false);
            }
        }
    }
    
}
