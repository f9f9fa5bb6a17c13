/*
 * Manager for shop accessory and bundle buttons. Each button is registered along with whether its
 * accessory was seen before. Clicks are routed back to the manager, and a click may ask for the
 * unseen-accessory counts to be recalculated.
 */
using Shop.Accessories.Bundle;

namespace Shop.Accessories.Managers
{
    public interface IAccessoryControlManager
    {
        void AccessoryButtonClick(Shop.Accessories.Base.Accessory accessory, OutfitButton outfitButton, bool recalculateUnseenAccessoryNumbers);
        void RegisterButton(Shop.Accessories.Base.Accessory accessory, OutfitButton outfitButton, bool accessorySeenBefore);
        void RegisterBundleButton(BundleButton bundleButton);
        void BundleClick(BundleButton selectedBundleButton);
    }
}
