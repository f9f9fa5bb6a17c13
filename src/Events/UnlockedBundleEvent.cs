/*
 * Handler signature for unlocking a bundle, taking AccessoryBundleUnlockedEvertArgs from Levels.
 */
using Levels;

namespace Events
{
    public delegate void UnlockedBundleEvent(object sender, AccessoryBundleUnlockedEvertArgs e);
}
