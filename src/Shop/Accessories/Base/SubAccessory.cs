/*
 * A Unity component that stores an outfit sub-type, a limb-disable flag and a spine location
 * override.
 */
using UnityEngine;

namespace Shop.Accessories.Base
{
    public class SubAccessory : MonoBehaviour
    {
        public Enums.OutfitSubTypeEnum OutfitSubType;
        public bool DisableLimb;
        public AccessorySpineLocationOverride SpineOverride;
    }
}
