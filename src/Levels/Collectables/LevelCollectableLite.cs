/*
 * Holds the plain collectable settings, which LevelCollectable inherits and copies onto the
 * prefabs it selects. It also holds small containers that pair rocket letters with prefabs or with
 * a collected flag.
 */
using System;
using UnityEngine;

namespace Levels.Collectables
{
    public class LevelCollectableLite : MonoBehaviour
    {
        public Enums.CollectableTypeEnum CollectableType;
        
        public int ScorePerCollection;

        public int MaxSpawnPerLevel;

        public float MinSpawnIntervalDistance;
        
        /// <summary>
        /// This is the distance added between consecutive spawn points in InGameCollectableHolder.
        /// </summary>
        public float SpawnInterval = 2.5f;

        public RocketLetterCollectableEnum RocketLetter = RocketLetterCollectableEnum.NA;

        public int XPPerCollection = 50;

    }

    [Serializable]
    public class RocketLetterCollectableHolder
    {
        public RocketLetterCollectableEnum RocketLetter;
        public GameObject[] Prefabs;
    }

    [Serializable]
    public class SingleRocketLetterHolder
    {
        public RocketLetterCollectableEnum RocketLetter { get; private set; }
        public bool Collected { get; set; }

        /// <summary>
        /// Returns a new array on each call, with one uncollected entry per letter R, O, C, K, E, T
        /// in that order; the private setter is reachable here because the initializer runs inside
        /// the class.
        /// </summary>
        public static SingleRocketLetterHolder[] CreateHolder()
        {
            return new[]
            {
                new SingleRocketLetterHolder {RocketLetter = RocketLetterCollectableEnum.R, Collected = false},
                new SingleRocketLetterHolder {RocketLetter = RocketLetterCollectableEnum.O, Collected = false},
                new SingleRocketLetterHolder {RocketLetter = RocketLetterCollectableEnum.C, Collected = false},
                new SingleRocketLetterHolder {RocketLetter = RocketLetterCollectableEnum.K, Collected = false},
                new SingleRocketLetterHolder {RocketLetter = RocketLetterCollectableEnum.E, Collected = false},
                new SingleRocketLetterHolder {RocketLetter = RocketLetterCollectableEnum.T, Collected = false}
            };
        }
    }

    public class SingleRocketPrefabHolder
    {
        public RocketLetterCollectableEnum RocketLetter;
        public GameObject RocketLetterPrefab;
    }
}
