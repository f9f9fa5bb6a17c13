/*
 * Exposes bundle and accessory details set in the Inspector through the IAccessoryUnlockConfig
 * getters, each of which just returns its public field, plus a settable Equipped flag.
 */
using UnityEngine;

namespace Shop.Accessories.Bundle
{
    public class AccessoryUnlockConfig : MonoBehaviour, IAccessoryUnlockConfig
    {
        public bool PartOfBundle;
        public string BundleName;
        public Enums.OutfitTypeEnum OutfitType;
        public string AccessoryName;
        public Sprite IconSprite;
        
        public bool FPartOfBundle => PartOfBundle;

        public string FBundleName => BundleName;

        public Enums.OutfitTypeEnum FOutfitType => OutfitType;

        public string FAccessoryName => AccessoryName;
        
        public Sprite FIconSprite => IconSprite;
        
        public bool Equipped { get; set; }
    }
}
