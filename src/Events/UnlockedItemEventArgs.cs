/*
 * Event data pairing an outfit type with an unlocked flag; both values are read-only after
 * construction.
 */
using System;
using Enums;

namespace Events
{
    public class UnlockedItemEventArgs : EventArgs
    {
        public UnlockedItemEventArgs(OutfitTypeEnum outfitType, bool unlocked)
        {
            OutfitType = outfitType;
            Unlocked = unlocked;
        }
        public OutfitTypeEnum OutfitType {get;}
        public bool Unlocked { get; }
    }
}
