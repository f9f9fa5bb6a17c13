/*
 * Handler signature for unlocking an accessory, taking AccessoryUnlockedEventArgs from Levels.
 */
using Levels;

namespace Events
{
    public delegate void UnlockedAccessoryEvent(object sender, AccessoryUnlockedEventArgs e);
}
