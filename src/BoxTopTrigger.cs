/*
 * Raises KittyFallIntoBox once per reset when a Kitty-tagged collider enters.
 */
using UnityEngine;

using Dratetix;


public class BoxTopTrigger : MonoBehaviour
{
	protected SuperBox box;
    private bool triggered = false;

    protected static string kittyTag = "Kitty";


    public void reset(SuperBox parent)
    {
        triggered = false;
        box = parent;
    }


    void OnTriggerEnter(Collider other)
    {
        if (!triggered && other.tag == kittyTag)
        {
            triggered = true;

            NeoKitty kit = other.gameObject.GetComponent<NeoKitty>();
            // The flag is set before this check, so a dying kitty still uses up the single
            // trigger.
            if (!kit.IsDying)
            {
				MainLogic.Events.trigger(EventName.KittyFallIntoBox, kit, box);
            }
        }
    }

}
