/*
 * Handler signature for equipping an item; its argument type comes from Levels.
 */
using Levels;

namespace Events
{
    public delegate void EquippedItemEvent(object sender, EquippedItemEventArgs e);
}
