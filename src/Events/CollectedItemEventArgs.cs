/*
 * Event data carrying the AccessoryUnlockConfig of a collected item, read-only after construction.
 */
using System;
using Shop.Accessories.Bundle;

namespace Events
{
    public class CollectedItemEventArgs : EventArgs
    {
        public CollectedItemEventArgs(AccessoryUnlockConfig unlockConfig)
        {
            UnlockConfig = unlockConfig;
        }
        public AccessoryUnlockConfig UnlockConfig { get; }
    }
}
