/*
 * Event data naming an unlocked accessory; Accessory and Equipped are left for the raiser to set
 * after construction.
 */
using System;
using Shop.Accessories.Base;

namespace Events
{
    public class AccessoryUnlockedEventArgs : EventArgs
    {
        public AccessoryUnlockedEventArgs(string accessoryName)
        {
            AccessoryName = accessoryName;
        }

        public string AccessoryName { get; }

        public Accessory Accessory { get; set; }
        public bool Equipped { get; set; }
    }
}
