/*
 * Handler signature for unlocking an item; its argument type comes from Levels.
 */
using Levels;

namespace Events
{
    public delegate void UnlockedItemEvent(object sender, UnlockedItemEventArgs e);
}
