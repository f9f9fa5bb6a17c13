/*
 * Serializable accessory names: UnicornHorn = 0 and Hat = 1.
 */
using System;

namespace Shop.Accessories
{
    [Serializable]
    public enum AccessoryNamesEnum
    {
        UnicornHorn,
        Hat
    }
}
