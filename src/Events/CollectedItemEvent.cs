/*
 * Handler signature raised when an item is collected; its argument type comes from Levels.
 */
using Levels;

namespace Events
{
    public delegate void CollectedItemEvent(object sender, CollectedItemEventArgs e);
}
