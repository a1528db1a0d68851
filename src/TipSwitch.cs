/*
 * Cycles through tip objects on PreviousTip and NextTip events, keeping one active at a time and
 * wrapping around at both ends.
 */
using UnityEngine;

public class TipSwitch : MonoBehaviour
{
    public GameObject[] tipObjs;
    
    protected int currentTip;

    void Start ()
    {
        foreach (GameObject tip in tipObjs)
        {
            AdjustUI.adjust(tip.guiTexture);
            tip.SetActive(false);
        }
        
        TitleControl.Events.register(Dratetix.EventName.PreviousTip, previousTip);
        TitleControl.Events.register(Dratetix.EventName.NextTip, nextTip);
        
        currentTip = 0;
        // tipObjs needs at least one entry, because element 0 is shown here and every step divides
        // by Length.
        tipObjs[currentTip].SetActive(true);
    }
    
    private void previousTip(object sender, object args)
    {
        tipObjs[currentTip].SetActive(false);
        // Adding Length keeps the value non-negative, because C# % keeps the sign of the dividend.
        // From 0 with 5 tips, (0 + 5 - 1) % 5 = 4.
        currentTip = (currentTip + tipObjs.Length - 1) % tipObjs.Length;
        tipObjs[currentTip].SetActive(true);
    }
    
    private void nextTip(object sender, object args)
    {
        tipObjs[currentTip].SetActive(false);
        currentTip = (currentTip + 1) % tipObjs.Length;
        tipObjs[currentTip].SetActive(true);
    }
}
