/*
 * Toggles the given light whenever the player enters this trigger, so a second pass switches it
 * back.
 */
using Base;
using UnityEngine;

namespace Game.Helpers
{
    public class LightSwitch : MonoBehaviour
    {
        public Light LightToSwitchOn;
        void OnTriggerEnter(Collider trig)
        {
            if (trig.gameObject.CompareTag(StringLiterals.PlayerTagStr))
            {
                LightToSwitchOn.enabled = !LightToSwitchOn.enabled;
            }
        }
    }
}
