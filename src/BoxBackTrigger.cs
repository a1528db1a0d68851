/*
 * Turns the kitty entering and leaving this trigger into KittySlideIntoBox and
 * KittySlideThroughBox events, with the NeoKitty as sender and the SuperBox set by reset as the
 * argument. The triggered flag pairs each enter with one exit.
 */
using UnityEngine;

using Dratetix;


public class BoxBackTrigger : MonoBehaviour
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
        // Ignores a repeated enter until the matching exit clears the flag.
        if (!triggered && other.tag == kittyTag)
        {
            triggered = true;

            NeoKitty kit = other.gameObject.GetComponent<NeoKitty>();
            MainLogic.Events.trigger(EventName.KittySlideIntoBox, kit, box);
        }
    }


    void OnTriggerExit(Collider other)
    {
        if (triggered && other.tag == kittyTag)
        {
            triggered = false;

            NeoKitty kit = other.gameObject.GetComponent<NeoKitty>();
            MainLogic.Events.trigger(EventName.KittySlideThroughBox, kit, box);
        }
    }

}
