/*
 * Accessory contract in which only Name is settable. It exposes the outfit slot, description,
 * icon, attachment override, excluded levels, and unlocked and equipped states.
 */
using Enums;
using UnityEngine;

namespace Shop.Accessories.Base
{
    public interface IAccessory
    {
        string Name { get; set; }
        Enums.GameLevelType[] GameLevelExceptions { get; }
        Enums.OutfitTypeEnum OutfitType { get; }
        string Description { get; }
        Sprite Icon { get; }
        AccessorySpineLocationOverride SpineOverride { get; }
        bool Unlocked { get; }
        bool Equipped { get; }
    }
}
