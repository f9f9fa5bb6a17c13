/*
 * Event data carrying the unlocked Accessory, which is set once by the constructor and read-only
 * afterwards.
 */
using System;
using Shop.Accessories.Base;

namespace Events
{
    public class StandaloneAccessoryUnlockedEventArgs : EventArgs
    {
        public StandaloneAccessoryUnlockedEventArgs(Accessory unlockedAccessory)
        {
            UnlockedAccessory = unlockedAccessory;
        }

        public Accessory UnlockedAccessory { get; }
    }
}
