/*
 * Event data reporting whether the given outfit type was equipped or unequipped; both values are
 * read-only after construction.
 */
using System;
using Enums;

namespace Events
{
    public class EquippedItemEventArgs : EventArgs
    {
        public EquippedItemEventArgs(OutfitTypeEnum outfitType, bool equipped)
        {
            OutfitType = outfitType;
            Equipped = equipped;
        }
        public OutfitTypeEnum OutfitType {get;}
        public bool Equipped { get;  }
    }
}
