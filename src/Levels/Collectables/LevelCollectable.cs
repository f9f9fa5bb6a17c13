/*
 * Extends the shared collectable settings with prefabs, sounds and a spawn chance, and picks the
 * prefab to spawn. For level unlockables, the choice depends on which accessories the player has
 * already unlocked in the bundle named by the first prefab's AccessoryUnlockConfig; other types
 * pick a random prefab. The chosen prefab gets a LevelCollectableLite copy of these settings and,
 * when sounds exist, an AudioSource holding a random clip. Null is returned when there is nothing
 * to spawn.
 */
using Base;
using Levels.Helpers.Global;
using Shop.Accessories.Bundle;
using UnityEngine;

namespace Levels.Collectables
{
    public class LevelCollectable : LevelCollectableLite
    {
        public GameObject[] CollectablePrefabs;
        public AudioClip[] CollectableSounds;
        /// <summary>
        /// InGameCollectableHolder spawns when a random double in [0,1) is at most this value, so 1
        /// always passes and 0 passes only on an exact 0 roll.
        /// </summary>
        [Tooltip("Decimal between 0 and 1 to denote the percentage chance of spawning per level run. Default is 1 (100%).")]
        public float PercentageChanceOfSpawning = 1f;

        public MinMax SpawnHeight = new MinMax() {Minimum = 1, Maximum = 3};


        public GameObject GetCollectablePrefab()
        {
            GameObject returnPrefab = null;
            //If level unlockable then we need to get the correct accessory to spawn
            if (CollectableType == Enums.CollectableTypeEnum.LevelUnlockable)
            {
                // Only the first prefab's config names the bundle; if that prefab has no such
                // config, no prefab is chosen and the method returns null.
                var gameObjectAccessoryUnlock = CollectablePrefabs[0].GetComponent<AccessoryUnlockConfig>();
                if (gameObjectAccessoryUnlock != null)
                {
                    if (GlobalControl.Instance.UnlockedBundles.ContainsKey(gameObjectAccessoryUnlock.BundleName))
                    {
                        var bundle = GlobalControl.Instance.UnlockedBundles[gameObjectAccessoryUnlock.BundleName];

                        // A fully unlocked bundle has nothing left to award, so nothing spawns.
                        if (bundle.BundleFullyUnlocked())
                        {
                            return null;
                        }
                        
                        // Picks the first prefab in array order whose outfit slot is still locked;
                        // Shoes prefabs are checked against the legs flag.
                        foreach (var prefab in CollectablePrefabs)
                        {
                            var accessoryUnlockConfig = prefab.GetComponent<AccessoryUnlockConfig>();
                            if (accessoryUnlockConfig != null)
                            {
                                switch (accessoryUnlockConfig.OutfitType)
                                {
                                        case Enums.OutfitTypeEnum.Arms:
                                            if (!bundle.ArmsAccessoryUnlocked)
                                            {
                                                returnPrefab = prefab;
                                            }
                                            break;
                                        case Enums.OutfitTypeEnum.Body:
                                            if (!bundle.BodyAccessoryUnlocked)
                                            {
                                                returnPrefab = prefab;
                                            }
                                            break;
                                        case Enums.OutfitTypeEnum.Shoes:
                                            if(!bundle.LegsAccessoryUnlocked)
                                            {
                                                returnPrefab = prefab;
                                            }
                                            break;
                                        case Enums.OutfitTypeEnum.Head:
                                            if (!bundle.HeadAccessoryUnlocked)
                                            {
                                                returnPrefab = prefab;
                                            }
                                            break; 
                                }

                                if (returnPrefab != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A bundle not yet in the unlocked set takes any prefab at random.
                        returnPrefab = CollectablePrefabs[Random.Range(0, CollectablePrefabs.Length)];
                    }
                } 
            }
            else
            {
                returnPrefab = CollectablePrefabs[Random.Range(0, CollectablePrefabs.Length)];
            }
            
            if (returnPrefab == null)
            {
                return null;
            }

            // Copies these settings onto the chosen prefab's LevelCollectableLite, adding one if
            // absent; SpawnInterval and RocketLetter keep the prefab's own values.
            var tempLevelCollectableLite = returnPrefab.GetComponent<LevelCollectableLite>();

            if (tempLevelCollectableLite == null)
            {
                tempLevelCollectableLite = returnPrefab.AddComponent<LevelCollectableLite>();
            }

            tempLevelCollectableLite.MaxSpawnPerLevel = MaxSpawnPerLevel;
            tempLevelCollectableLite.CollectableType = CollectableType;
            tempLevelCollectableLite.ScorePerCollection = ScorePerCollection;
            tempLevelCollectableLite.MinSpawnIntervalDistance = MinSpawnIntervalDistance;
            tempLevelCollectableLite.XPPerCollection = XPPerCollection;

            if (CollectableSounds != null && CollectableSounds.Length > 0)
            {
                var audi = returnPrefab.GetComponent<AudioSource>();
                if (audi == null)
                {
                    audi = returnPrefab.AddComponent<AudioSource>();
                }

                audi.playOnAwake = false;

                // Reseeds Unity's shared random generator from the current millisecond, which also
                // affects every later UnityEngine.Random call.
                Random.InitState(System.DateTime.Now.Millisecond);
                // The int overload of Random.Range excludes its upper bound, so any clip index
                // from 0 to Length - 1 can be picked.
                var clip = CollectableSounds[Random.Range(0, CollectableSounds.Length)];

                audi.clip = clip;
            }

            return returnPrefab;
        }

    }
}
