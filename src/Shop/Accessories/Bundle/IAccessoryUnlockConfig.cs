/*
 * Unlock settings for one accessory: outfit slot, name, icon, equipped state, and whether and to
 * which bundle it belongs.
 */
using Enums;
using UnityEngine;

namespace Shop.Accessories.Bundle
{
    public interface IAccessoryUnlockConfig
    {
        bool FPartOfBundle { get; }
        string FBundleName { get; }
        OutfitTypeEnum FOutfitType { get; }
        string FAccessoryName { get; }
        Sprite FIconSprite { get; }
        bool Equipped { get; }
    }
}
