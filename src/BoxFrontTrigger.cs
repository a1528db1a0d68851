/*
 * Switches the front collider between solid and trigger mode. reset makes it solid and rebinds the
 * parent box.
 */
using UnityEngine;

using Dratetix;


public class BoxFrontTrigger : MonoBehaviour
{
	protected SuperBox box;
    private bool triggered = false;

    protected static string kittyTag = "Kitty";


    public void toggleTrigger(bool isTrigger)
    {
        collider.isTrigger = isTrigger;
    }


    public void reset(SuperBox parent)
    {
        triggered = false;
        collider.isTrigger = false;
        
        box = parent;
    }

}
