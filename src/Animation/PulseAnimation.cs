/*
 * Gives an object a short iTween scale punch of 0.05 on each axis. DoPulse runs it over 2 seconds
 * and DoShortPulse over 1 second.
 */
using System.Collections;
using UnityEngine;

namespace Animation
{
    public static class PulseAnimation
    {
        public static void DoPulse(GameObject goToPulse)
        {
            var iTweenconfig = new Hashtable();
            iTweenconfig.Add("amount", new Vector3(.05f, .05f, .05f));
            iTweenconfig.Add("time", 2f);
            iTween.PunchScale(goToPulse, iTweenconfig);
        }

        public static void DoShortPulse(GameObject goToPulse)
        {
            var iTweenconfig = new Hashtable();
            iTweenconfig.Add("amount", new Vector3(.05f, .05f, .05f));
            iTweenconfig.Add("time", 1f);
            iTween.PunchScale(goToPulse, iTweenconfig);
        }
    }
}
