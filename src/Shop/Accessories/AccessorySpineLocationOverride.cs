/*
 * Body attachment points used by IAccessory.SpineOverride, with None as the zero default. The
 * values are implicit, so SpineMiddle is 23 and SpineHead is 24. Reordering the members renumbers
 * every member that follows.
 */
using UnityEngine;
using UnityEngine.UI;
using Enums;

namespace Shop.Accessories
{
    public enum AccessorySpineLocationOverride
    {
        None,
        LeftArmUpper,
        LeftArmLower,
        LeftArmLower1,
        LeftArmLower2,
        LeftArmLower3,
        LeftArmLower4,
        RightArmUpper,
        RightArmLower,
        RightArmLower1,
        RightArmLower2,
        RightArmLower3,
        RightArmLower4,
        SpineUpper,
        SpineLower,
        RightLegUpper,
        RightLegMiddle,
        RightLegLower,
        RightFoot,
        LeftLegUpper,
        LeftLegMiddle,
        LeftLegLower,
        LeftFoot,
        SpineMiddle,
        SpineHead
    }
}
