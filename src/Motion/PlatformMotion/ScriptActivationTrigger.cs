/*
 * When a collider tagged as the player enters this trigger, it sets the chosen component's enabled
 * flag to ActivateScriptOnTrigger, so one trigger can switch a script on or off.
 */
using UnityEngine;

namespace Motion.PlatformMotion
{
    public class ScriptActivationTrigger : MonoBehaviour
    {
        public bool ActivateScriptOnTrigger;
        public MonoBehaviour ScriptToChangeActivation;

        private void OnTriggerEnter (Collider trig)
        {

            if (trig.gameObject.CompareTag(Base.StringLiterals.PlayerTagStr))
            {
                ScriptToChangeActivation.enabled = ActivateScriptOnTrigger;
            }
        }
    }
}
