/*
 * Builds Unity Resources folder paths by joining StringLiterals constants with a level's name.
 * Level-specific paths grow from one root, the prefix plus the GameLevelType name, which branches
 * into platform folders, collectables, backgrounds, the camera and a rocket folder holding
 * particles, materials and addons. Accessory, panel, player and letter-collectable paths do not
 * depend on a level. Every call builds a fresh string and nothing is cached.
 */
using System.Linq;
using System.Text;
using Base;
using Enums;
using UnityEngine;

namespace Levels.Helpers
{
    public static class ResourceLocationHelper
    {
        /// <summary>
        /// Appending the enum writes its name, so each GameLevelType value maps to a folder of that
        /// name under the resource prefix.
        /// </summary>
        private static string GetLevelDirectory(GameLevelType gameLevel)
        {
            var sb = new StringBuilder();
            sb.Append(StringLiterals.ResourceStr);
            sb.Append(gameLevel);
            return sb.ToString();
        }

        /// <summary>
        /// Shared stem for the dynamic and static platform folders.
        /// </summary>
        private static string GetPlatformDirectory(GameLevelType gameLevel)
        {
            var sb = new StringBuilder();
            sb.Append(GetLevelDirectory(gameLevel));
            sb.Append(StringLiterals.PlatformsAssetLocationStr);
            return sb.ToString();
        }

        /// <summary>
        /// Level root, then the platforms segment, then the dynamic-platforms segment.
        /// </summary>
        public static string GetLevelPlatformsResourceDirectory(GameLevelType gameLevel)
        {
            var sb = new StringBuilder();
            sb.Append(GetPlatformDirectory(gameLevel));
            sb.Append(StringLiterals.DynamicPlatformsLocationStr);
            return sb.ToString();
        }

        /// <summary>
        /// Same stem as the level platforms path but ending in the static-platforms segment.
        /// </summary>
        public static string GetStaticPlatformsResourceDirectory(GameLevelType gameLevel)
        {
            var sb = new StringBuilder();
            sb.Append(GetPlatformDirectory(gameLevel));
            sb.Append(StringLiterals.StaticPlatformsLocationStr);
            return sb.ToString();
        }

        public static string GetCollectableResourceDirectory(GameLevelType gameLevel)
        {
            var sb = new StringBuilder();
            sb.Append(GetLevelDirectory(gameLevel));
            sb.Append(StringLiterals.CollectableAssetLocationStr);
            return sb.ToString();
        }

        /// <summary>
        /// Accessories root followed by the base-assets segment.
        /// </summary>
        public static string GetBaseAccessoriesResourceLocation()
        {
            var sb = new StringBuilder();
            sb.Append(StringLiterals.AccessoriesAssetLocationStr);
            sb.Append(StringLiterals.BaseAssetsLocation);
            return sb.ToString();
        }

        /// <summary>
        /// Unlockable accessories are reached through the bundle segment here, while the standalone
        /// variant below inserts the loading and standalone segments instead.
        /// </summary>
        public static string GetUnlockableAccessoriesResourceLocation()
        {
            var sb = new StringBuilder();
            sb.Append(StringLiterals.AccessoriesAssetLocationStr);
            sb.Append(StringLiterals.UnlockableAssetLocationStr);
            sb.Append(StringLiterals.BundleResourceStr);
            return sb.ToString();
        }

        public static string GetUnlockableStandaloneAccessoriesResourceLocation()
        {
            var sb = new StringBuilder();
            sb.Append(StringLiterals.AccessoriesAssetLocationStr);
            sb.Append(StringLiterals.UnlockableAssetLocationStr);
            sb.Append(StringLiterals.AccLoadingResoruceStr);
            sb.Append(StringLiterals.StandaloneStr);
            return sb.ToString();
        }

        public static string GetUXPanelsResourceLocation()
        {
            var sb = new StringBuilder();
            sb.Append(StringLiterals.PanelsAssetLocationStr);

            return sb.ToString();
        }

        public static string GetBackGroundAssetsForLevel(GameLevelType gameLevel)
        {
            var sb = new StringBuilder();
            sb.Append(GetLevelDirectory(gameLevel));
            sb.Append(StringLiterals.BackgroundResourceLocationStr);

            return sb.ToString();
        }

        /// <summary>
        /// Not tied to a level: character root, then the rocket folder and the rocket asset name.
        /// </summary>
        public static string GetPlayerResourceLocation()
        {
            var sb = new StringBuilder();
            sb.Append(GetCharacterBaseResourceLocation());
            sb.Append(StringLiterals.RocketResourceStr);
            sb.Append(StringLiterals.RocketAssetStr);

            return sb.ToString();
        }

        private static string GetCharacterBaseResourceLocation()
        {
            var sb = new StringBuilder();
            sb.Append(StringLiterals.CharacterResourceStr);

            return sb.ToString();
        }

        /// <summary>
        /// Particles, materials and addons all sit under the per-level rocket folder built by
        /// GetRocketResourcesFolder.
        /// </summary>
        public static string GetParticleFolder(GameLevelType gameLevel)
        {
            var sb = new StringBuilder();
            sb.Append(GetRocketResourcesFolder(gameLevel));
            sb.Append(StringLiterals.ParticlesResourceStr);

            return sb.ToString();
        }

        public static string GetMaterialsFolder(GameLevelType gameLevel)
        {
            var sb = new StringBuilder();
            sb.Append(GetRocketResourcesFolder(gameLevel));
            sb.Append(StringLiterals.MaterialsResourceStr);

            return sb.ToString();
        }

        public static string GetAddonsResourceFolder(GameLevelType gameLevel)
        {
            var sb = new StringBuilder();
            sb.Append(GetRocketResourcesFolder(gameLevel));
            sb.Append(StringLiterals.AddonResourceStr);

            return sb.ToString();
        }

        /// <summary>
        /// A slash is added explicitly between the level root and the character segment here,
        /// unlike the platform and collectable paths, which append their constants directly.
        /// </summary>
        private static string GetRocketResourcesFolder(GameLevelType gameLevel)
        {
            var sb = new StringBuilder();
            sb.Append(GetLevelDirectory(gameLevel));
            sb.Append("/");
            sb.Append(StringLiterals.CharacterResourceStr);
            sb.Append(StringLiterals.RocketResourceStr);

            return sb.ToString();
        }

        /// <summary>
        /// Like the rocket folder, inserts a slash after the level root before the camera segment.
        /// </summary>
        public static string GetCameraAssetLocation(GameLevelType gameLevel)
        {
            var sb = new StringBuilder();
            sb.Append(GetLevelDirectory(gameLevel));
            sb.Append("/");
            sb.Append(StringLiterals.CameraResourceStr);

            return sb.ToString();
        }

        /// <summary>
        /// Returns the constant as is; no level or prefix is added.
        /// </summary>
        public static string GetRocketLetterCollectables()
        {
            return StringLiterals.RocketLetterCollectableResourceStr;
        }

        /// <summary>
        /// Accessories root followed by the advert-bundle segment.
        /// </summary>
        public static string GetAdvertBundles()
        {
            var sb = new StringBuilder();
            sb.Append(StringLiterals.AccessoriesAssetLocationStr);
            sb.Append(StringLiterals.AdvertBundleResourceStr);
            return sb.ToString();
        }

        /// <summary>
        /// Accessories root plus the bundle segment, without the unlockable segment used by
        /// GetUnlockableAccessoriesResourceLocation.
        /// </summary>
        public static string GetUnlockableBundleAccessoriesResourceLocation()
        {
            var sb = new StringBuilder();
            sb.Append(StringLiterals.AccessoriesAssetLocationStr);
            sb.Append(StringLiterals.BundleResourceStr);
            return sb.ToString();
        }
    }
}
