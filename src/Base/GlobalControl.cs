/*
 * Keeps one persistent game controller alive across scene loads, owning the current profile's
 * PlayerData and the LevelLoadingManager. PlayerData is loaded lazily from a binary file for the
 * chosen profile slot. Most setters and unlock methods write the change into it and then rewrite
 * the whole file. Balance and unlock changes raise events after updating the data. Level changes
 * go through PrimeNextLevelToLoad, which records the next level in the manager and sets a primed
 * flag, and GetNextLevel, which returns that level and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Base;
using Game.Managers;
using Game.Player;
using Levels.Collectables;
using Shop.Accessories.Base;
using Shop.Accessories.Bundle;
using Shop.Accessories.Persistence;
using Enums;
using Events;
using State;
using UnityEngine;
using UnityEngine.SceneManagement;
using Levels;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Base
{
    public class GlobalControl : MonoBehaviour
    {
        /// <summary>
        /// Set by PrimeNextLevelToLoad and cleared by GetNextLevel, so GetNextLevel primes a level
        /// itself only when nothing was primed since its previous call.
        /// </summary>
        private bool _levelPrimed;

        /// <summary>
        /// Points at the first GlobalControl to wake; later ones destroy themselves in Awake.
        /// </summary>
        public static GlobalControl Instance;

        public bool PlayedALevel = false;

        /// <summary>
        /// Null until the PlayerData property is first read, which then loads slot 1 by default.
        /// </summary>
        private PlayerData _playerData;

        /// <summary>
        /// Slot whose file SavePlayerData writes to. It holds the enum's default value until
        /// LoadPlayerData sets it.
        /// </summary>
        private Enums.ProfileSlotEnum _loadedSlot;

        private LevelLoadingManager _levelLoadingManager;

        private PlayerState _CurrentPlayerState;

        public event EventHandler TokensBalanceUpdated;

        public event EventHandler FusionCellBalanceUpdated;

        public GameLevelType GameLevel => _levelLoadingManager.GetCurrentLevel();

        /// <summary>
        /// Seconds since the most recent scene load, so it restarts on every LoadScene, the Loading
        /// scene included.
        /// </summary>
        public float TimeForSession => Time.timeSinceLevelLoad;

        private PlayerData PlayerData
        {
            get
            {
                if (_playerData == null)
                {
                    LoadPlayerData();
                }
                return _playerData;
            }
            set => _playerData = value;
        }

        /// <summary>
        /// Created on first access and then kept for the life of this object; nothing shown stores
        /// it in PlayerData or saves it.
        /// </summary>
        public PlayerState CurrentPlayerState => _CurrentPlayerState ?? (_CurrentPlayerState = new PlayerState());

        public bool DisableAds
        {
            get => PlayerData.DisableAds;
            set
            {
                PlayerData.DisableAds = value;
                SavePlayerData();
            }
        }

        /// <summary>
        /// Set by AdvertWatched and cleared only by LoadNextLevel, so it carries over into a bonus
        /// level.
        /// </summary>
        public bool WatchedAd { get; private set; }

        public void AdvertWatched()
        {
            WatchedAd = true;
        }

        /// <summary>
        /// The first instance survives scene loads and any later one is destroyed. The level
        /// manager is created only when missing, so the surviving instance keeps its level progress
        /// across scenes.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                DontDestroyOnLoad(gameObject);
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }

            if (_levelLoadingManager == null)
            {
                _levelLoadingManager = new LevelLoadingManager(GameLevelType.MenuScreen);
            }
        }

        /// <summary>
        /// Discards the current manager and its state, starting again from the menu screen.
        /// </summary>
        public void ReloadLevelManager()
        {
            _levelLoadingManager = new LevelLoadingManager(GameLevelType.MenuScreen);
        }

        public GameLevelType CurrentGameLevel => GameLevel;

        /// <summary>
        /// The path is persistentDataPath + PlayerDataSaveFile + slot name + FileType. Reading
        /// PlayerData here first loads it if it is still null, and each call serializes the whole
        /// object from position 0.
        /// </summary>
        public void SavePlayerData()
        {
            var filePath = Application.persistentDataPath +
                           StringLiterals.PlayerDataSaveFile + _loadedSlot +
                           StringLiterals.FileType;
            var bf = new BinaryFormatter();
            FileStream file = File.Open(filePath, FileMode.OpenOrCreate);
            file.Position = 0;

            bf.Serialize(file, PlayerData);
            file.Close();
        }

        /// <summary>
        /// Always clears the PlayDate pref. The rest runs only when the current slot's file exists:
        /// it stores fresh PlayerData, resets accessories and reloads the active scene. Destroy
        /// takes effect at frame end, after which Unity reports the destroyed Instance as null, so
        /// a GlobalControl in the reloaded scene can take its place in Awake.
        /// </summary>
        public void ResetProgress()
        {
            PlayerPrefs.SetString("PlayDate",string.Empty);
            if (File.Exists(Application.persistentDataPath + StringLiterals.PlayerDataSaveFile + _loadedSlot +
                            StringLiterals.FileType))
            {
                PlayerData = new PlayerData();
                SavePlayerData();
                Destroy(gameObject);
                AllAccessories.Instance.Reset();
                SavePlayerData();
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        }

        /// <summary>
        /// Stores the slot first, so later saves go to this slot's file even if loading fails. A
        /// missing file, or any exception while deserializing, leaves fresh PlayerData saved in its
        /// place.
        /// </summary>
        public void LoadPlayerData(Enums.ProfileSlotEnum slot = Enums.ProfileSlotEnum.Slot1)
        {
            _loadedSlot = slot;
            var filePath = Application.persistentDataPath + StringLiterals.PlayerDataSaveFile + slot +
                           StringLiterals.FileType;
            if (File.Exists(filePath))
            {
                FileStream file = File.Open(filePath, FileMode.Open);
                bool cleanSave = false;
                try
                {
                    var bf = new BinaryFormatter();
                    file.Position = 0;
                    PlayerData = bf.Deserialize(file) as PlayerData;
                }
                catch (Exception)
                {
                    cleanSave = true;
                }
                finally
                {
                    // The stream is closed before the fallback save, so SavePlayerData can reopen
                    // the same path.
                    file.Close();
                    if (cleanSave)
                    {
                        PlayerData = new PlayerData();
                        SavePlayerData();
                    }
                }
            }
            else
            {
                PlayerData = new PlayerData();
                SavePlayerData();
            }
        }
        /// <summary>
        /// Clears WatchedAd and primes with no name so the manager chooses the next level. It then
        /// loads the Loading scene, and GetNextLevel later returns the primed level.
        /// </summary>
        public void LoadNextLevel()
        {
            WatchedAd = false;
            PrimeNextLevelToLoad();
            SceneManager.LoadScene(StringLiterals.LoadingScene);
        }

        public void LoadBonusLevel()
        {

            // Primes the bonus level by its enum name and leaves WatchedAd as it is.
            var level = _levelLoadingManager.GetBonusLevel();
            PrimeNextLevelToLoad(level.GameLevelType.ToString());
            SceneManager.LoadScene(StringLiterals.LoadingScene);
        }
                
        /// <summary>
        /// Marks all four parts unlocked, replacing any earlier record for this bundle name, and
        /// raises the event before saving.
        /// </summary>
        public void AddAdvertUnlockedBundle(AccessoryBundle bundle, bool equipped)
        {

            var unlockedBundle = new UnlockedBundle
            {
                ArmsAccessoryUnlocked = true,
                BodyAccessoryUnlocked = true,
                HeadAccessoryUnlocked = true,
                LegsAccessoryUnlocked = true
            };
            PlayerData.UnlockedBundles[bundle.Name] = unlockedBundle;
            if (UnlockedBundleEvent != null)
            {
                UnlockedBundleEvent(this, new AccessoryBundleUnlockedEvertArgs(bundle, equipped));
            }

            SavePlayerData();
        }
        /// <summary>
        /// Flags one part on the existing record, or on a new one added under bundleName, so parts
        /// unlocked earlier are kept. Unlike the advert path, it saves before raising the event.
        /// </summary>
        public void AddInGameUnlockedBundlePart(string bundleName, Enums.OutfitTypeEnum outfitType, bool equipped)
        {
            UnlockedBundle unlockedBundle;
            if (UnlockedBundles.ContainsKey(bundleName))
            {
                unlockedBundle = UnlockedBundles[bundleName];
                FlagAccessoryUnlocked(unlockedBundle, outfitType);
            }
            else
            {
                unlockedBundle = new UnlockedBundle();
                FlagAccessoryUnlocked(unlockedBundle, outfitType);
                UnlockedBundles.Add(bundleName, unlockedBundle);
            }

            SavePlayerData();

            if (UnlockedBundleEvent != null)
            {
                UnlockedBundleEvent(this, new AccessoryBundleUnlockedEvertArgs(bundleName, outfitType, equipped));
            }
        }
        /// <summary>
        /// Bundle parts are saved one by one inside AddInGameUnlockedBundlePart, but standalone
        /// ones are not, so the final save covers them. AllAccessories is reset once at the end. An
        /// empty list still saves and resets.
        /// </summary>
        public void UnlockAccessories(List<IAccessoryUnlockConfig> accessoryUnlockConfigs)
        {
            var count = accessoryUnlockConfigs.Count;
            for (var i = 0; i < count; i++)
            {
                var item = accessoryUnlockConfigs[i];
                if (item.FPartOfBundle)
                {
                    UnlockBundlePart(item.FBundleName, item.FOutfitType, item.Equipped);
                }
                else
                {
                    UnlockStandaloneAccessory(item.FAccessoryName, item.Equipped);
                }
            }
            SavePlayerData();
            AllAccessories.Instance.Reset();
        }
        public void UnlockDailyBonus(int dayBonus)
        {
            // The configs are looked up in DailyBonusAccessories by dayBonus.
            var accessoryUnlockConfigs = AllAccessories.Instance.DailyBonusAccessories[dayBonus];
            UnlockAccessories(accessoryUnlockConfigs);
        }
        /// <summary>
        /// Adds the name only once, yet raises the event even when the accessory was already
        /// unlocked. It doesn't save; UnlockAccessories does that.
        /// </summary>
        private void UnlockStandaloneAccessory(string accessoryName, bool equipped)
        {
            if (!UnlockedStandaloneAccessories.Contains(accessoryName))
            {
                UnlockedStandaloneAccessories.Add(accessoryName);
            }

            if (UnlockedAccessoryEvent != null)
            {
                UnlockedAccessoryEvent(this, new AccessoryUnlockedEventArgs(accessoryName)
                {
                    Equipped = equipped
                });
            }
        }
        private void UnlockBundlePart(string bundleName, Enums.OutfitTypeEnum outfitType, bool equipped)
        {
            AddInGameUnlockedBundlePart(bundleName, outfitType, equipped);
        }
        /// <summary>
        /// Shoes sets the legs flag; any other outfit type not listed sets nothing.
        /// </summary>
        private void FlagAccessoryUnlocked(UnlockedBundle unlockedBundle, Enums.OutfitTypeEnum outfitType)
        {
            switch (outfitType)
            {
                case Enums.OutfitTypeEnum.Arms:
                    unlockedBundle.ArmsAccessoryUnlocked = true;
                    break;
                case Enums.OutfitTypeEnum.Body:
                    unlockedBundle.BodyAccessoryUnlocked = true;
                    break;
                case Enums.OutfitTypeEnum.Head:
                    unlockedBundle.HeadAccessoryUnlocked = true;
                    break;
                case Enums.OutfitTypeEnum.Shoes:
                    unlockedBundle.LegsAccessoryUnlocked = true;
                    break;
            }
        }


        public event UnlockedBundleEvent UnlockedBundleEvent;
        public event UnlockedAccessoryEvent UnlockedAccessoryEvent;
        /// <summary>
        /// The setter stores the value as given, saves, then raises FusionCellBalanceUpdated.
        /// TokenBalance works the same way with its own event.
        /// </summary>
        public int FusionCellBalance
        {
            get => PlayerData.FusionCellBalance;
            set
            {
                PlayerData.FusionCellBalance = value;
                SavePlayerData();

                if (FusionCellBalanceUpdated != null)
                {
                    FusionCellBalanceUpdated(this, new EventArgs());
                }

            }
        }
        /// <summary>
        /// Keeps one accessory name per outfit type. Equipping replaces the entry, and unequipping
        /// removes it whatever accessory was there. Unequipping an empty type changes nothing but
        /// still saves.
        /// </summary>
        public void EquipAccessory(Accessory accessory, bool equipped)
        {
            if (PlayerData.EquippedAccessories.ContainsKey(accessory.OutfitType))
            {
                if (equipped)
                {
                    PlayerData.EquippedAccessories[accessory.OutfitType] = accessory.Name;
                }
                else
                {
                    PlayerData.EquippedAccessories.Remove(accessory.OutfitType);
                }
            }
            else if (equipped)
            {
                PlayerData.EquippedAccessories.Add(accessory.OutfitType, accessory._name);
            }
            SavePlayerData();
        }
        public Dictionary<int, Enums.DailyBonusEnum> GetDailyBonus()
        {
            return PlayerData.DailyBonusStatus;
        }
        public int TokenBalance
        {
            get => PlayerData.TokenBalance;
            set
            {
                PlayerData.TokenBalance = value;
                SavePlayerData();
                if (TokensBalanceUpdated != null)
                {
                    TokensBalanceUpdated(this, new EventArgs());
                }

            }
        }
        /// <summary>
        /// Adds to an existing count or creates the entry with quantity, and saves on every call.
        /// </summary>
        public void AddConsumable(ConsumableTypeEnum consumableType, int quantity)
        {
            if (PlayerData.Consumables.ContainsKey(consumableType))
            {
                PlayerData.Consumables[consumableType] += quantity;
            }
            else
            {
                PlayerData.Consumables.Add(consumableType, quantity);
            }
            SavePlayerData();
        }
        /// <summary>
        /// Fails without changing anything when the type is absent or the count would go negative.
        /// Holding 3, removing 5 gives -2 and returns false; removing 3 leaves an entry of 0 and
        /// returns true.
        /// </summary>
        public bool RemoveConsumable(ConsumableTypeEnum consumableType, int quantity)
        {
            if (!PlayerData.Consumables.ContainsKey(consumableType))
            {
                return false;
            }
            var remaining = PlayerData.Consumables[consumableType] - quantity;
            if (remaining < 0)
            {
                return false; 
            }
            PlayerData.Consumables[consumableType] = remaining;
            SavePlayerData();
            return true;
        }
        public Dictionary<ConsumableTypeEnum, int> Consumables => PlayerData.Consumables;
        public Dictionary<string, UnlockedBundle> UnlockedBundles => PlayerData.UnlockedBundles;
        public List<string> UnlockedStandaloneAccessories => PlayerData.UnlockedStandaloneAccessories;
        public Dictionary<OutfitTypeEnum, string> EquippedAccessories => PlayerData.EquippedAccessories;
        public SingleRocketLetterHolder[] RocketLetterCollectables
        {
            get => PlayerData.RocketLetterCollectables;
            set => PlayerData.RocketLetterCollectables = value;
        }
        public PlayerData GetPlayerData()
        {
            return PlayerData;
        }
        public List<DLCPackEnum> GetDLCPacks()
        {
            return PlayerData.PaidForDLCPacks;
        }
        /// <summary>
        /// The pack is added only once, but the manager refresh and the save run on every call.
        /// </summary>
        public void AddDLCPack(DLCPackEnum dlcPack)
        {
            if (!PlayerData.PaidForDLCPacks.Contains(dlcPack))
            {
                PlayerData.PaidForDLCPacks.Add(dlcPack);
            }
            _levelLoadingManager.AddDlcPacksToLevelLoading();
            SavePlayerData();
        }
        public List<string> GetUserAppliedAccessory => PlayerData.UserAppliedAccessory;

        /// <summary>
        /// If the manager has no next level and the caller isn't the main menu, the main menu scene
        /// is primed. Otherwise a level is primed only if none was since the last call. After
        /// LoadNextLevel primes level A, the first call returns A as is and a second call primes
        /// again. The flag is cleared either way.
        /// </summary>
        public string GetNextLevel(bool mmCalling = false)
        {
            if (_levelLoadingManager.NextLevelToLoad == null && !mmCalling)
            {
                PrimeNextLevelToLoad(StringLiterals.MainMenuSceneName);
            }
            else if(!_levelPrimed)
            {
                PrimeNextLevelToLoad();
            }

            _levelPrimed = false;
            return _levelLoadingManager.NextLevelToLoad;
        }

        /// <summary>
        /// Duplicates are ignored and cause no save.
        /// </summary>
        public void AddUserAppliedAccessory(string accessoryName)
        {
            if (PlayerData.UserAppliedAccessory.Contains(accessoryName))
            {
                return;
            }
            PlayerData.UserAppliedAccessory.Add(accessoryName);
            SavePlayerData();
        }
        public List<string> GetUserAppliedLockedAccessory
        {
            get => PlayerData.UserAppliedLockedAccessory;
        }

        /// <summary>
        /// This property and the flag properties below write straight into PlayerData and rewrite
        /// the whole save file on every assignment, even when the value is unchanged.
        /// </summary>
        public bool UserSeenLimitedTimeOffer
        {
            get => PlayerData.SeenLimitedTimeOffer;
            set
            {
                PlayerData.SeenLimitedTimeOffer = value;
                SavePlayerData();
            }
        }
        public bool PlayedTutorial
        {
            get => PlayerData.PlayedTutorial;
            set {
                PlayerData.PlayedTutorial = value;
                SavePlayerData();
            }
        }

        public bool FirstTimeDailyBonus
        {
            get => PlayerData.FirstTimeDailyBonus;
            set
            {
                PlayerData.FirstTimeDailyBonus = value;
                SavePlayerData();
            }
        }

        public bool GetTokenMultiplier
        {
            get => PlayerData.TokenMultiplierBonus;
            set {
                PlayerData.TokenMultiplierBonus = value;
                SavePlayerData();
            }
        }
        
        public bool XPMultiplier
        {
            get => PlayerData.XPMultiplier;
            set
            {
                PlayerData.XPMultiplier = value;
                SavePlayerData();
            }
        }
        
        public bool EverythingUnlocked
        {
            get => PlayerData.EverythingUnlocked;
            set
            {
                PlayerData.EverythingUnlocked = value;
                SavePlayerData();
            }
        }
        
        public bool FacebookVisited
        {
            get => PlayerData.FacebookVisited;
            set
            {
                PlayerData.FacebookVisited = value;
                SavePlayerData();
            }
        }
        
        public bool TwitterVisited
        {
            get => PlayerData.TwitterVisited;
            set
            {
                PlayerData.TwitterVisited = value;
                SavePlayerData();
            }
        }
        
        public bool InstagramVisited
        {
            get => PlayerData.InstagramVisited;
            set
            {
                PlayerData.InstagramVisited = value;
                SavePlayerData();
            }
        }

                
        /// <summary>
        /// As with AddUserAppliedAccessory, duplicates are ignored and cause no save.
        /// </summary>
        public void AddUserAppliedLockedAccessory(string accessoryName)
        {
            if (PlayerData.UserAppliedLockedAccessory.Contains(accessoryName))
            {
                return;
            }
            PlayerData.UserAppliedLockedAccessory.Add(accessoryName);
            SavePlayerData();
        }
        /// <summary>
        /// A null name leaves the choice of level to the manager. Setting _levelPrimed stops the
        /// next GetNextLevel from priming again.
        /// </summary>
        public void PrimeNextLevelToLoad(string nextLevel = null)
        {
            _levelLoadingManager.SetNextLevelToLoad(nextLevel);
            _levelPrimed = true;
        }
        /// <summary>
        /// Sets only the all-unlocked flag and leaves the per-accessory and bundle records
        /// unchanged.
        /// </summary>
        public void UnlockAllAccessories()
        {
            PlayerData.AllAccessoriesUnlocked = true;
            SavePlayerData();
        }
        public bool GetAllAccessoriesUnlocked()
        {
            return PlayerData.AllAccessoriesUnlocked;
        }
    }
}
