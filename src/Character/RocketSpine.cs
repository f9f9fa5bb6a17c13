/*
 * Holds inspector-assigned points along the character rig and exposes six of them under part
 * names. The body maps to the middle unit, the arms to the lower arm units and the feet to the
 * foot units. The other units are reachable only through their public fields.
 */
using UnityEngine;

namespace Character
{
    public class RocketSpine : MonoBehaviour
    {
        /// <summary>
        /// These read-only aliases return whatever is assigned to the field, so an unassigned field
        /// gives null here too.
        /// </summary>
        public GameObject BodySpine => SpineMiddle;
        public GameObject HeadSpine => SpineHead;
        public GameObject RightArmSpine => SpineRALower;
        public GameObject LeftArmSpine => SpineLALower;
        public GameObject LeftFootSpine => SpineLeftFoot;
        public GameObject RightFootSpine => SpineRightFoot;

        #region PublicVariables
        // BASE UNITS
        public GameObject SpineLower;
        public GameObject SpineMiddle;
        public GameObject SpineUpper;
        public GameObject SpineHead;

        //ARM UNITS
        public GameObject SpineLAUpper;
        public GameObject SpineLALower;
        public GameObject SpineRAUpper;
        public GameObject SpineRALower;

        //LEG UNITS
        public GameObject SpineLFUpper;
        public GameObject SpineLFMiddle;
        public GameObject SpineLFLower;
        public GameObject SpineLeftFoot;

        public GameObject SpineRFUpper;
        public GameObject SpineRFMiddle;
        public GameObject SpineRFLower;
        public GameObject SpineRightFoot;
        #endregion


    }
}
