/*
 * Gathers the strings the game uses as menu names, tags, scene names, save-file parts, character
 * part names and Resources path segments. The fields are public static and neither const nor
 * readonly, so any code may reassign them and every later reader sees the new value.
 */
namespace Base
{
    public static class StringLiterals
    {
        public static string MainMenuStr = "MainMenu";
        public static string OptionsMenuStr = "OptionsMenu";
        public static string GameOverMenuStr = "GameOverMenu";
        public static string PauseMenuStr = "PauseMenu";
        public static string WonMenuStr = "WonMenu";


        public static string UXParentPanelTagStr = "InGameParentMenu";

        /// <summary>
        /// GlobalControl joins persistentDataPath, this, the slot enum name and FileType into a
        /// save path such as &lt;persistentDataPath&gt;/PlayerDataSlot1.dat. The leading slash
        /// supplies the separator that persistentDataPath lacks.
        /// </summary>
        public static string PlayerDataSaveFile = "/PlayerData";
        public static string FileType = ".dat";

        /// <summary>
        /// GlobalControl.GetNextLevel falls back to this scene name when no next level is set and
        /// the caller isn't the main menu.
        /// </summary>
        public static string MainMenuSceneName = "MenuScreen";
        /// <summary>
        /// LoadNextLevel and LoadBonusLevel load this scene after priming the next level, instead
        /// of loading the level directly.
        /// </summary>
        public static string LoadingScene = "Loading";


        public static string GroundStr = "Ground";
        public static string BlockStr = "Block";
        public static string BackgroundTagStr = "Background";
        public static string PrefabParentStr = "PrefabParent";
        public static string LevelConfiguration = "LevelConfiguration";
        public static string SpawnPosition = "SpawnPosition";


        public static string CollectableTag = "Collectable";
        public static string CollectablePartTag = "CollectablePart";


        public static string JumpStr = "Jump";



        /// <summary>
        /// CharactersAnimation counts any clip whose name contains this text as a jump, so the
        /// match is a substring test rather than an equality test.
        /// </summary>
        public static string JumpAnimationStr = "Jump";

        public static string BBRocketCharacterName = "BBRocketGO";
        public static string CharacterGO = "Characters";
        public static string PlayerTagStr = "Player";
        public static string CharacterBaseStr = "CharacterBase";
        public static string CharacterSpineBody = "CharacterSpineBody";
        public static string CharacterSpineHead = "CharacterSpineHead";
        /// <summary>
        /// Both arm fields hold hand names; lookups use these values, not the field names.
        /// </summary>
        public static string CharacterSpineLArm = "CharacterSpineLHand";
        public static string CharacterSpineRArm = "CharacterSpineRHand";
        public static string CharacterSpineLFoot = "CharacterSpineLFoot";
        public static string CharacterSpineRFoot = "CharacterSpineRFoot";
        public static string CharacterSpineLeftArmUpper = "CharacterSpineLeftArmUpper";
        public static string CharacterSpineLeftArmLower = "CharacterSpineLeftArmLower";
        public static string CharacterSpineLeftArmLower1 = "CharacterSpineLeftArmLower1";
        public static string CharacterSpineLeftArmLower2 = "CharacterSpineLeftArmLower2";
        public static string CharacterSpineLeftArmLower3 = "CharacterSpineLeftArmLower3";
        public static string CharacterSpineLeftArmLower4 = "CharacterSpineLeftArmLower4";
        public static string CharacterSpineRightArmUpper = "CharacterSpineRightArmUpper";
        public static string CharacterSpineRightArmLower = "CharacterSpineRightArmLower";
        public static string CharacterSpineRightArmLower1 = "CharacterSpineRightArmLower1";
        public static string CharacterSpineRightArmLower2 = "CharacterSpineRightArmLower2";
        public static string CharacterSpineRightArmLower3 = "CharacterSpineRightArmLower3";
        public static string CharacterSpineRightArmLower4 = "CharacterSpineRightArmLower4";
        public static string CharacterBody = "CharacterBody";
        public static string CharacterHead = "CharacterHead";
        public static string CharacterArms = "CharacterArms";
        public static string CharacterMaterial = "CharacterMaterial";
        public static string CharacterPremium = "CharacterPremium";
        public static string CharacterFeet = "CharacterFeet";
        public static string CharacterLHand = "CharacterLHand";
        public static string CharacterRHand = "CharacterRHand";
        public static string CharacterLArm = "CharacterLArm";
        public static string CharacterRArm = "CharacterRArm";

        /// <summary>
        /// Values with a trailing slash are prefixes, and values with a leading slash follow
        /// another segment. Joining ResourceStr, a level segment, PlatformsAssetLocationStr and
        /// StaticPlatformsLocationStr in that order gives
        /// Levels/&lt;segment&gt;/Platforms/StaticPlatforms/.
        /// </summary>
        public static string ResourceStr = "Levels/";
        public static string PlatformsAssetLocationStr = "/Platforms/";
        public static string StaticPlatformsLocationStr = "StaticPlatforms/";
        public static string CollectableAssetLocationStr = "/Collectables/";
        public static string DynamicPlatformsLocationStr = "DynamicPlatforms/";

        public static string PanelsAssetLocationStr = "UX/";
        public static string AccessoriesAssetLocationStr = "Accessories/";
        public static string UnlockableAssetLocationStr = "Unlockable/";
        public static string BaseAssetsLocation = "BaseAssets/";
        public static string StartPlatformStr = "StartPlatform";
        public static string RestartPlatformStr = "RestartPlatform";
        public static string EndPlatformStr = "EndPlatform";
        public static string PortalPlatformStr = "Portal";
        public static string BackgroundResourceLocationStr = "/Background/";
        public static string IgnoreTerrainStr = "IgnoreTerrain";
        public static string BundleResourceStr = "Bundles/";
        public static string AccLoadingResoruceStr = "Loading/";
        public static string StandaloneStr = "Individuals/";

        /// <summary>
        /// Apart from CharacterResourceStr, these carry a leading slash and no trailing one, so
        /// each is appended after a segment and ends a path rather than starting one.
        /// </summary>
        public static string RocketResourceStr = "/Rocket";
        public static string CharacterResourceStr = "Characters";
        public static string RocketAssetStr = "/RocketGO";
        public static string ParticlesResourceStr = "/Particles";
        public static string MaterialsResourceStr = "/Materials";
        public static string AddonResourceStr = "/Addons";


        public static string CameraResourceStr = "Camera/";

        /// <summary>
        /// Unlike the segments above, this is a complete Resources path with no leading or trailing
        /// slash.
        /// </summary>
        public static string RocketLetterCollectableResourceStr = "Levels/Bonus/Collectables";

        public static string AdvertBundleResourceStr = "AdvertBundles";


        public static string VectorgridStr = "VectorGrid";
    }
}
