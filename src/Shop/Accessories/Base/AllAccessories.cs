/*
 * Builds and keeps the game's accessory catalogue as a single instance created on first use. The
 * constructor reads saved unlock state from GlobalControl. It then loads bundle prefabs and
 * standalone accessory prefabs from Resources and sorts each one through ProcessBundle and
 * ProcessAccessory into shop lists and into rank and daily-bonus reward tables. After that it
 * follows GlobalControl's unlock events, moves items between lists and raises its own events with
 * the resolved objects. Reset drops the handlers, builds a fresh instance and carries the existing
 * subscribers over to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base;
using Levels.Helpers;
using Shop.Accessories.Bundle;
using UnityEngine;

namespace Shop.Accessories.Base
{
    public class AllAccessories
    {
        /// <summary>
        /// Raised after a GlobalControl bundle unlock is applied here. The args carry the resolved
        /// bundle when one was found.
        /// </summary>
        public event Events.UnlockedBundleEvent UnlockedBundleEvent;
        /// <summary>
        /// Raised only when a locked standalone accessory is found and moved. The args then carry
        /// its Accessory component.
        /// </summary>
        public event Events.UnlockedAccessoryEvent UnlockedAccessoryEvent;

        /// <summary>
        /// Normal bundles, plus any bundle that is DLC, has a saved record or is covered by the
        /// unlock override. Each bundle is added once.
        /// </summary>
        public List<AccessoryBundle> BundlesList { get; private set; }
        /// <summary>
        /// Advert bundles with no saved record. They are added without a duplicate check and
        /// removed when such a bundle is unlocked.
        /// </summary>
        public List<AccessoryBundle> AdvertBundles { get; private set; }
        /// <summary>
        /// Token bundles that are not yet fully unlocked. The list stays empty when the unlock
        /// override is on.
        /// </summary>
        public List<AccessoryBundle> TokenBundles { get; private set; }
        /// <summary>
        /// Every Accessory component processed, from both bundles and standalone prefabs. Each is
        /// added once.
        /// </summary>
        public List<Accessory> OutfitAccessories { get; private set; }

        /// <summary>
        /// Unlock configs keyed by the Day value of their DailyBonusUnlock component. A config is
        /// listed at most once per day.
        /// </summary>
        public Dictionary<int, List<IAccessoryUnlockConfig>> DailyBonusAccessories { get; private set; }
        /// <summary>
        /// Unlock configs keyed by RankToUnlock. Entries come from locked bundle pieces and,
        /// without the override, from every processed accessory.
        /// </summary>
        public Dictionary<int, List<IAccessoryUnlockConfig>> RankBonusAccessories { get; private set; }

        /// <summary>
        /// Saved per-bundle unlock records keyed by bundle name, taken from GlobalControl when the
        /// instance is built.
        /// </summary>
        private readonly Dictionary<string, Persistence.UnlockedBundle> _unlockedBundles;
        /// <summary>
        /// Read once at construction. When true, every piece counts as unlocked and
        /// ProcessAccessory makes no rank or daily entries.
        /// </summary>
        private readonly bool _unlockOverride;

        private static AllAccessories _instance;
        /// <summary>
        /// The constructor runs on first access, so GlobalControl.Instance must already hold saved
        /// data by then. Reset replaces this instance.
        /// </summary>
        public static AllAccessories Instance => _instance ?? (_instance = new AllAccessories());
        public List<Accessory> LockedStandaloneAccessories { get; private set; }
        public List<Accessory> UnlockedStandaloneAccessories { get; private set; }

        private AllAccessories()
        {
            OutfitAccessories = new List<Accessory>();
            BundlesList = new List<AccessoryBundle>();
            AdvertBundles = new List<AccessoryBundle>();
            TokenBundles = new List<AccessoryBundle>();
            LockedStandaloneAccessories = new List<Accessory>();
            DailyBonusAccessories = new Dictionary<int, List<IAccessoryUnlockConfig>>();
            UnlockedStandaloneAccessories = new List<Accessory>();
            RankBonusAccessories = new Dictionary<int, List<IAccessoryUnlockConfig>>();

            // Both values are read before any prefab is processed, because ProcessBundle and
            // ProcessAccessory depend on them.
            _unlockOverride = GlobalControl.Instance.GetAllAccessoriesUnlocked();
            _unlockedBundles = GlobalControl.Instance.UnlockedBundles;
            // These subscriptions keep this instance in GlobalControl's handler lists. Reset
            // removes them before rebuilding.
            GlobalControl.Instance.UnlockedBundleEvent += InstanceOnUnlockedBundleEvent;
            GlobalControl.Instance.UnlockedAccessoryEvent += InstanceOnUnlockedAccessoryEvent;

            var prefabs = Resources.LoadAll<GameObject>(ResourceLocationHelper.GetUnlockableAccessoriesResourceLocation());
            foreach (var prefab in prefabs)
            {
                var accessoryBundle = prefab.GetComponent<AccessoryBundle>();
                // Prefabs without an AccessoryBundle component are ignored.
                if (accessoryBundle != null)
                {
                    ProcessBundle(accessoryBundle);
                }
            }

            var unlockedStandalone = GlobalControl.Instance.UnlockedStandaloneAccessories;
            var standaloneAccessories = Resources.LoadAll<GameObject>(ResourceLocationHelper.GetUnlockableStandaloneAccessoriesResourceLocation());
            foreach (var standaloneAccessory in standaloneAccessories)
            {
                var accessory = standaloneAccessory.GetComponent<Accessory>();
                if (accessory != null)
                {
                    // A standalone item's equipped check uses its own outfit type as the slot.
                    ProcessAccessory(standaloneAccessory, unlockedStandalone.Contains(accessory.Name),
                        IsItemEquipped(accessory.OutfitType, standaloneAccessory), true);
                }
            }
        }

        private void InstanceOnUnlockedAccessoryEvent(object sender, Events.AccessoryUnlockedEventArgs e)
        {
            // Only locked standalone accessories are searched. An unknown or already unlocked name
            // returns without raising UnlockedAccessoryEvent.
            var accessory = LockedStandaloneAccessories.FirstOrDefault(x => x.Name == e.AccessoryName);
            if (accessory == null)
            {
                return;
            }
            UnlockedStandaloneAccessories.Add(accessory);
            LockedStandaloneAccessories.Remove(accessory);
            accessory.Unlocked = true;

            // The args are filled in before the event is raised again, so listeners receive the
            // component itself with its new Equipped state.
            e.Accessory = accessory;
            e.Accessory.Equipped = e.Equipped;
            UnlockedAccessoryEvent?.Invoke(this, e);
        }

        private void InstanceOnUnlockedBundleEvent(object sender, Events.AccessoryBundleUnlockedEvertArgs e)
        {
            // A null bundle means only a name arrived, so it is matched against TokenBundles. If
            // no match is found, the event is still raised with a null bundle.
            if (e.UnlockedAccessory == null)
            {
                //BackendBundle
                var accessoryBundle = TokenBundles.FirstOrDefault(x => x.Name == e.BundleName);
                if (accessoryBundle != null)
                {
                    e.UnlockedAccessory = accessoryBundle;
                    // With tokenProcess set, a bundle that is still partial is not added to
                    // TokenBundles again, while a fully unlocked one is removed from it.
                    ProcessBundle(e.UnlockedAccessory, true);
                }                
            }
            else
            {
                // Removing the bundle first lets ProcessBundle add it back to AdvertBundles only
                // if it still has no saved record, DLC status or override.
                if (AdvertBundles.Contains(e.UnlockedAccessory))
                {
                    AdvertBundles.Remove(e.UnlockedAccessory);
                }

                // Reprocessing reads unlock state from _unlockedBundles and updates the pieces'
                // flags and the bundle's list entries in place.
                ProcessBundle(e.UnlockedAccessory);
            }
            
            UnlockedBundleEvent?.Invoke(this, e);
        }
        
        /// <summary>
        /// Sorts one bundle and its up to four pieces. A piece counts as unlocked when it has its
        /// saved flag, the override is on or the bundle is DLC. A piece of a Normal bundle, or an
        /// unlocked piece, goes through ProcessAccessory; any other piece is only registered as a
        /// rank reward. Example: for a Tokens bundle whose record has Head unlocked and Arms
        /// locked, Head is processed as unlocked, while Arms goes to RankUnlock and stays out of
        /// OutfitAccessories.
        /// </summary>
        private void ProcessBundle(AccessoryBundle bundle, bool tokenProcess = false)
        {
            var isDLC = false;
            if (bundle.BundleType == Enums.BundleTypeEnum.DLC)
            {
                isDLC = true;
                // A DLC bundle from a pack the player does not own is skipped entirely and adds
                // nothing to any list.
                if (!GlobalControl.Instance.GetDLCPacks().Contains(bundle.DLCPack))
                {
                    return;
                }
            }
            //Check if its unlocked
            Persistence.UnlockedBundle unlockedBundle = null;
            // With no record, no piece of this bundle has a saved unlock.
            if (_unlockedBundles.ContainsKey(bundle.Name))
            {
                unlockedBundle = _unlockedBundles[bundle.Name];
            }

            //Head
            if (bundle.HeadAccessory != null)
            {
                var unlocked = ((unlockedBundle != null && unlockedBundle.HeadAccessoryUnlocked) || _unlockOverride) || isDLC;
                if (bundle.BundleType == Enums.BundleTypeEnum.Normal || (unlocked))
                {
                    ProcessAccessory(bundle.HeadAccessory, unlocked, IsItemEquipped(Enums.OutfitTypeEnum.Head, bundle.HeadAccessory), false);
                }
                else
                {
                    RankUnlock(bundle.HeadAccessory);
                }
            }

            //Body
            if (bundle.BodyAccessory != null)
            {
                var unlocked = ((unlockedBundle != null && unlockedBundle.BodyAccessoryUnlocked) || _unlockOverride) || isDLC;
                if (bundle.BundleType == Enums.BundleTypeEnum.Normal || ((unlockedBundle != null || _unlockOverride) || isDLC))
                {
                    ProcessAccessory(bundle.BodyAccessory, unlocked, IsItemEquipped(Enums.OutfitTypeEnum.Body, bundle.BodyAccessory), false);
                }
                else
                {
                    RankUnlock(bundle.BodyAccessory);
                }
            }

            //Arms
            if (bundle.ArmsAccessory != null)
            {
                var unlocked = ((unlockedBundle != null && unlockedBundle.ArmsAccessoryUnlocked) || _unlockOverride) || isDLC;
                if (bundle.BundleType == Enums.BundleTypeEnum.Normal || (unlocked))
                {
                    ProcessAccessory(bundle.ArmsAccessory, unlocked, IsItemEquipped(Enums.OutfitTypeEnum.Arms, bundle.ArmsAccessory), false);
                }
                else
                {
                    RankUnlock(bundle.ArmsAccessory);
                }
            }

            //Legs
            if (bundle.LegsAccessory != null)
            {
                var unlocked = ((unlockedBundle != null && unlockedBundle.LegsAccessoryUnlocked) || _unlockOverride) || isDLC;
                if (bundle.BundleType == Enums.BundleTypeEnum.Normal || (unlocked))
                {
                    ProcessAccessory(bundle.LegsAccessory, unlocked, IsItemEquipped(Enums.OutfitTypeEnum.Shoes, bundle.LegsAccessory), false);
                }
                else
                {
                    RankUnlock(bundle.LegsAccessory);
                }
            }

            // Any saved record, even one with only a single piece unlocked, puts a non-Normal
            // bundle into BundlesList.
            if (bundle.BundleType == Enums.BundleTypeEnum.Normal || (_unlockOverride || unlockedBundle != null || isDLC))
            {
                if (!BundlesList.Contains(bundle))
                {
                    BundlesList.Add(bundle);
                }
            }  
            else if(bundle.BundleType == Enums.BundleTypeEnum.Advert)
            {
                // Reached only for Advert bundles with no record, no DLC status and no override.
                AdvertBundles.Add(bundle);
            }

            // With the override on, token bundles are never tracked here.
            if (bundle.BundleType == Enums.BundleTypeEnum.Tokens && !_unlockOverride)
            {
                // A bundle stays listed until BundleFullyUnlocked reports it as fully unlocked.
                if (unlockedBundle == null || !unlockedBundle.BundleFullyUnlocked())
                {
                    if (!tokenProcess)
                    {
                        TokenBundles.Add(bundle);
                    }
                }
                else
                {
                    TokenBundles.Remove(bundle);
                }
            }

            //Daily Prize
            if (bundle.GetComponent<Accessories.UnlockMechanism.DailyBonusUnlock>() != null)
            {
                // These calls run even with the override on, unlike the daily registration in
                // ProcessAccessory. Pieces that lack either component are skipped.
                ProcessDailyPrize(bundle.HeadAccessory);
                ProcessDailyPrize(bundle.ArmsAccessory);
                ProcessDailyPrize(bundle.LegsAccessory);
                ProcessDailyPrize(bundle.BodyAccessory);
            }
        }

        private void ProcessDailyPrize(GameObject gameObject)
        {
            if (gameObject == null)
            {
                return;
            }
            var accConfig = gameObject.GetComponent<AccessoryUnlockConfig>();
            var dailyPrizeConfig = gameObject.GetComponent<Accessories.UnlockMechanism.DailyBonusUnlock>();
            if (accConfig != null && dailyPrizeConfig != null)
            {
                // Entries are grouped by day: the list is created on first use, and a config
                // already listed is skipped.
                if (DailyBonusAccessories.ContainsKey(dailyPrizeConfig.Day))
                {
                    if (!DailyBonusAccessories[dailyPrizeConfig.Day].Contains(accConfig))
                    {
                        DailyBonusAccessories[dailyPrizeConfig.Day].Add(accConfig);
                    }
                }
                else
                {
                    DailyBonusAccessories.Add(dailyPrizeConfig.Day, new List<IAccessoryUnlockConfig> { accConfig });
                }
            }
        }

        private void PlayerDataOnUnlockedBundleEvent(object sender, EventArgs eventArgs)
        {
            _instance = new AllAccessories();
            NewUnlocks?.Invoke(this, new EventArgs());
        }

        public event EventHandler NewUnlocks;

        /// <summary>
        /// Returns true only when the slot has an equipped name equal to the piece's Accessory
        /// _name. A missing slot or a missing component gives false.
        /// </summary>
        private bool IsItemEquipped(Enums.OutfitTypeEnum outfitType, GameObject accessoryGO)
        {
            var equippedItems = GlobalControl.Instance.EquippedAccessories;

            if (equippedItems.ContainsKey(outfitType))
            {
                var accessory = accessoryGO.GetComponent<Accessory>();
                return accessory != null && equippedItems[outfitType] == accessory._name;
            }
            return false;
        }

        /// <summary>
        /// Records one accessory prefab. It sets the Unlocked and Equipped flags, adds the
        /// accessory to OutfitAccessories and files standalone items as locked or unlocked. Unless
        /// the override is on, it then registers rank and daily rewards.
        /// </summary>
        private void ProcessAccessory(GameObject accessoryGO, bool unlocked, bool equipped, bool standaloneAccessory)
        {
            //Outfit
            var accessory = accessoryGO.GetComponent<Accessory>();
            // Prefabs without an Accessory component are ignored.
            if (accessory == null)
            {
                return;
            }

            var isDLC = false;
            if (accessory.DLCAccessory)
            {
                // An accessory from a DLC pack the player does not own is left out of every list.
                if(!GlobalControl.Instance.GetDLCPacks().Contains(accessory.DLCPack))
                {
                    return;
                }
                isDLC = true;
            }

            // These flags are written onto the loaded component, which is the same object stored
            // in the lists.
            accessory.Unlocked = unlocked;
            accessory.Equipped = equipped;
            if (!OutfitAccessories.Contains(accessory))
            {
                OutfitAccessories.Add(accessory);
            }

            if (standaloneAccessory)
            {
                // The standalone lock state comes from the saved names, the override and DLC
                // status, not from the unlocked argument.
                if (GlobalControl.Instance.UnlockedStandaloneAccessories.Contains(accessory.Name) || _unlockOverride || isDLC)
                {
                    UnlockedStandaloneAccessories.Add(accessory);
                }
                else
                {
                    LockedStandaloneAccessories.Add(accessory);
                }
            }

            // With the override on, the rank and daily tables get no entries from here.
            if (_unlockOverride)
            {
                return;
            }
            
            var rankUnlock = accessoryGO.GetComponent<Accessories.UnlockMechanism.RankUnlock>();
            var unlockConfig = accessoryGO.GetComponent<AccessoryUnlockConfig>();

            // Both components are required, and a config is listed once per rank.
            if (rankUnlock != null && unlockConfig != null)
            {
                if (RankBonusAccessories.ContainsKey(rankUnlock.RankToUnlock))
                {
                    if (!RankBonusAccessories[rankUnlock.RankToUnlock].Contains(unlockConfig))
                    {
                        RankBonusAccessories[rankUnlock.RankToUnlock].Add(unlockConfig);
                    }
                }
                else
                {
                    RankBonusAccessories.Add(rankUnlock.RankToUnlock, new List<IAccessoryUnlockConfig> { unlockConfig });
                }
            }

            var dailyBonusUnlock = accessoryGO.GetComponent<Accessories.UnlockMechanism.DailyBonusUnlock>();
            if (dailyBonusUnlock != null && unlockConfig != null)
            {
                if (DailyBonusAccessories.ContainsKey(dailyBonusUnlock.Day))
                {
                    if (!DailyBonusAccessories[dailyBonusUnlock.Day].Contains(unlockConfig))
                    {
                        DailyBonusAccessories[dailyBonusUnlock.Day].Add(unlockConfig);
                    }
                }
                else
                {
                    DailyBonusAccessories.Add(dailyBonusUnlock.Day, new List<IAccessoryUnlockConfig> { unlockConfig });                
                }
            }
        }


        /// <summary>
        /// Registers a bundle piece that is still locked as a rank reward, without adding it to
        /// OutfitAccessories or setting its flags.
        /// </summary>
        private void RankUnlock(GameObject accessoryGO)
        {
            var rankUnlock = accessoryGO.GetComponent<Accessories.UnlockMechanism.RankUnlock>();
            var unlockConfig = accessoryGO.GetComponent<AccessoryUnlockConfig>();
            
            if (rankUnlock != null && unlockConfig != null)
            {
                if (RankBonusAccessories.ContainsKey(rankUnlock.RankToUnlock))
                {
                    if (!RankBonusAccessories[rankUnlock.RankToUnlock].Contains(unlockConfig))
                    {
                        RankBonusAccessories[rankUnlock.RankToUnlock].Add(unlockConfig);
                    }
                }
                else
                {
                    RankBonusAccessories.Add(rankUnlock.RankToUnlock, new List<IAccessoryUnlockConfig> { unlockConfig });
                }
            }
        }

        /// <summary>
        /// Unsubscribing first stops the old instance from handling GlobalControl events once the
        /// new one takes over; the new instance subscribes in its own constructor.
        /// </summary>
        public void Reset()
        {
            GlobalControl.Instance.UnlockedBundleEvent -= InstanceOnUnlockedBundleEvent;
            GlobalControl.Instance.UnlockedAccessoryEvent -= InstanceOnUnlockedAccessoryEvent;
            _instance = new AllAccessories();
            //Screens that follow unlocks keep following the rebuilt catalogue
            _instance.UnlockedBundleEvent = UnlockedBundleEvent;
            _instance.UnlockedAccessoryEvent = UnlockedAccessoryEvent;
        }

    }
}
