/*
 * Raises the next-tip event on the title event manager when clicked.
 */
using UnityEngine;

public class NextTipButton : GUIButton {

    /*** Object Methods ***/
    protected override void _clickHandler()
    {
        TitleControl.Events.trigger(Dratetix.EventName.NextTip, this, null);
    }
}
