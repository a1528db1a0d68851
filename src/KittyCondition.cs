/*
 * Shows whether the kitty selected on the title screen is unlocked by turning on one of three
 * groups. For a locked kitty it also lays out the unlock condition text with a background and a
 * lock icon. TitleControl events drive it: SwitchKittyBegin hides every group and stores the
 * target index, and SwitchKittyEnd shows the right group for that stored index. KittyUnlocked
 * swaps in the unlocked group when the newly unlocked kitty is the one on display.
 */
using UnityEngine;
using Dratetix;


public class KittyCondition : MonoBehaviour
{
    /// <summary>
    /// Index of the one locked kitty that shows ksGroup instead of lockedGroup.
    /// </summary>
    private const int GINGER_INDEX = 9;
    
    public GameObject lockedGroup;
    public GameObject unlockedGroup;
    public GameObject ksGroup;
    public GUIText conditionText;
    public GUITexture conditionBG;
    public GUITexture lockIcon;

    protected int currentKitty;
    private Rect tempInset;
    private Vector2 tempOffset;
    
    
    // Use this for initialization
    void Start ()
    {
        AdjustUI.adjust(conditionText);
        AdjustUI.adjust(conditionBG);
        AdjustUI.adjust(lockIcon);
        
        // If the intro logo has already been shown, the saved selection is displayed at once.
        // Otherwise display waits for TitleLateInit, whose handler does the same work.
        if (IntroLogoFlag.Instance.shown)
        {
            currentKitty = PlayerPrefs.GetInt("selectedKitty");
            onSwitchEnd(null, TitleControl.getInstance().getKittyDesc(currentKitty));
        }
        else
        {
            TitleControl.Events.register(EventName.TitleLateInit, onLateInitDone);
        }
        
        TitleControl.Events.register(EventName.SwitchKittyBegin, onSwitchBegin);
        TitleControl.Events.register(EventName.SwitchKittyEnd, onSwitchEnd);
        TitleControl.Events.register(EventName.KittyUnlocked, onKittyUnlocked);
    }
    
    /// <summary>
    /// Sizes the background to the text and centers the background and lock icon together. Example:
    /// fontSize 20 and a 10-character condition give width 100 by integer division. With a screen
    /// width of 800 and a 40-wide icon, the background x is (800 - (100 - 36)) / 2 = 368, the text
    /// center is 418 and the icon x is 368 - 36 = 332. The pair then spans 332 to 468, centered on
    /// 400.
    /// </summary>
    private void showUnlockCondition(KittyDesc desc)
    {
        // Chinese is about twice as wide than English. 
        int conditionTextWidth = conditionText.fontSize * desc.condition.Length / 2;
        
        tempInset = conditionBG.pixelInset;
        tempInset.width = (float) conditionTextWidth;
        tempInset.x = (Screen.width - (conditionTextWidth - lockIcon.pixelInset.width * 0.9f)) / 2f;
        conditionBG.pixelInset = tempInset;
        
        conditionText.text = desc.condition;
        tempOffset = conditionText.pixelOffset;
        tempOffset.x = tempInset.x + tempInset.width / 2f;
        conditionText.pixelOffset = tempOffset;
        
        tempInset = lockIcon.pixelInset;
        // The icon overlaps the background by a tenth of its width, the same 0.9 factor used when
        // centering above.
        tempInset.x = conditionBG.pixelInset.x - tempInset.width * 0.9f;
        lockIcon.pixelInset = tempInset;
    }
    
    private void onLateInitDone(object sender, object args)
    {
        currentKitty = PlayerPrefs.GetInt("selectedKitty");
        onSwitchEnd(null, TitleControl.getInstance().getKittyDesc(currentKitty));
    }
    
    private void onSwitchBegin(object sender, object args)
    {
        lockedGroup.SetActive(false);
        unlockedGroup.SetActive(false);
        ksGroup.SetActive(false);
        
        // args must be a boxed int. onSwitchEnd reads this stored index and ignores its own args.
        currentKitty = (int) args;
    }
    
    private void onSwitchEnd(object sender, object args)
    {
        KittyDesc targetKittyDesc = TitleControl.getInstance().getKittyDesc(currentKitty);
        
        // A locked kitty shows exactly one of the two locked groups, and the condition text is
        // laid out for either one.
        if (targetKittyDesc.locked)
        {
            if (targetKittyDesc.index == GINGER_INDEX)
            {
                ksGroup.SetActive(true);
            }
            else
            {
                lockedGroup.SetActive(true);
            }
            showUnlockCondition(targetKittyDesc);
        }
        else
        {
            unlockedGroup.SetActive(true);
        }
    }
    
    private void onKittyUnlocked(object sender, object args)
    {
        KittyDesc desc = args as KittyDesc;
        // args must be a KittyDesc, and only the kitty on display changes groups.
        if (desc.index == currentKitty)
        {
            lockedGroup.SetActive(false);
            ksGroup.SetActive(false);
            unlockedGroup.SetActive(true);
        }
    }
}
