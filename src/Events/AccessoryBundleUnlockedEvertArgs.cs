/*
 * Carries a bundle-unlock event in one of two forms: the AccessoryBundle object itself, or just
 * its name and outfit type. Each constructor leaves the other form's properties at their defaults,
 * so handlers have to check which ones were filled.
 */
using System;
using Enums;
using Shop.Accessories.Base;

namespace Events
{
    public class AccessoryBundleUnlockedEvertArgs : EventArgs
    {
        public AccessoryBundleUnlockedEvertArgs(AccessoryBundle unlockedAccessory, bool equipped)
        {
            UnlockedAccessory = unlockedAccessory;
            Equipped = equipped;
        }

        public AccessoryBundleUnlockedEvertArgs(string bundleName, OutfitTypeEnum outfitType, bool equipped)
        {
            BundleName = bundleName;
            OutfitType = outfitType;
            Equipped = equipped;
        }

        public AccessoryBundle UnlockedAccessory { get; set; }
        public string BundleName { get; }
        public OutfitTypeEnum OutfitType { get; }
        public bool Equipped { get; }
    }
}
