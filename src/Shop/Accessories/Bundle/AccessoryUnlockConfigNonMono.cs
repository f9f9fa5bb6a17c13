/*
 * Carries the same IAccessoryUnlockConfig data as plain settable properties, so it can be built in
 * code without a GameObject.
 */
using UnityEngine;

namespace Shop.Accessories.Bundle
{
    public class AccessoryUnlockConfigNonMono : IAccessoryUnlockConfig
    {
        public bool FPartOfBundle { get; set; }
        public string FBundleName { get; set; }
        public Enums.OutfitTypeEnum FOutfitType { get; set; }
        public string FAccessoryName { get; set; }
        public Sprite FIconSprite { get; set; }
        
        public bool Equipped { get; set; }
    }
}
