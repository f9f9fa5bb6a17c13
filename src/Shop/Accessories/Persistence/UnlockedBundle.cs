/*
 * Serializable record of which of a bundle's four parts are unlocked; BundleFullyUnlocked is true
 * only when all four flags are.
 */
namespace Shop.Accessories.Persistence
{
    [System.Serializable]
    public class UnlockedBundle
    {
        public bool HeadAccessoryUnlocked { get; set; }
        public bool BodyAccessoryUnlocked { get; set; }
        public bool LegsAccessoryUnlocked { get; set; }
        public bool ArmsAccessoryUnlocked { get; set; }

        public bool BundleFullyUnlocked()
        {
            return HeadAccessoryUnlocked && BodyAccessoryUnlocked && LegsAccessoryUnlocked && ArmsAccessoryUnlocked;
        }
    }
}
