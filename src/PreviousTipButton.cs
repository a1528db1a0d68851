/*
 * Raises the previous-tip event on the title event manager when clicked.
 */
using UnityEngine;

public class PreviousTipButton : GUIButton {

    /*** Object Methods ***/
    protected override void _clickHandler()
    {
        TitleControl.Events.trigger(Dratetix.EventName.PreviousTip, this, null);
    }
}
