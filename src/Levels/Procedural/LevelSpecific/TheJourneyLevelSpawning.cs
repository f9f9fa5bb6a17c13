/*
 * Inserts a waterfall run into the base level's terrain once the next spawn point reaches
 * WaterFallStartDistance: one start piece, then NumberOfInBetweenPrefabs random in-between pieces,
 * then one end piece, after which base choices resume.
 */
using System;
using Levels.Collectables;
using Levels.PrefabSpawning;
using System.Collections.Generic;
using System.Linq;
using Base;
using Enums;
using JetBrains.Annotations;
using Levels;
using Levels.Helpers;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Levels.Procedural.LevelSpecific
{
    public class TheJourneyLevelSpawning : LevelSpawning
    {
        public int WaterFallStartDistance;
        public int NumberOfInBetweenPrefabs;

        public GameObject WaterFallStartGO;
        public GameObject WaterFallEndGO;
        public GameObject[] WaterfallInbetweenPrefabs;

        private readonly List<int> _waterfallPrefabsSpawned = new List<int>();

        private bool _spawnedWaterFallStart;
        private bool _spawnedWaterfallEnd;

        protected override GameObject GetTerrainToSpawn()
        {
            if (_nextSpawnPoint < WaterFallStartDistance || (_spawnedWaterFallStart && _spawnedWaterfallEnd))
                return base.GetTerrainToSpawn();

            if (!_spawnedWaterFallStart)
            {
                _spawnedWaterFallStart = true;
                return WaterFallStartGO;
            }

            if (_waterfallPrefabsSpawned.Count < NumberOfInBetweenPrefabs) //Spawn all in between prefabs
            {
                int index;
                var count = 0;
                do
                {
                    // Integer Range excludes its upper bound, so indices cover the whole array; up
                    // to 5 draws try to avoid repeats, after which a repeat is accepted, e.g.
                    // three picks from two prefabs must repeat one.
                    index = Random.Range(0, WaterfallInbetweenPrefabs.Length);
                    count++;
                } while (_waterfallPrefabsSpawned.Contains(index) && count < 5); //If more than 5 times it is probably taking too long to get a new one

                // Repeats are recorded too, so the count of picks, not of distinct prefabs, ends
                // the in-between stage.
                _waterfallPrefabsSpawned.Add(index);

                return WaterfallInbetweenPrefabs[index];
            }

            _spawnedWaterfallEnd = true;

            return WaterFallEndGO;
        }
    }
}
