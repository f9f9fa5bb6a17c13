/*
 * Uses the base level's terrain choice, except that the first request at or beyond
 * DistanceToMiddlePrefab, 350 by default, returns MiddlePrefab.
 */
using System;
using Levels.Collectables;
using Levels.PrefabSpawning;
using Base;
using Enums;
using JetBrains.Annotations;
using Levels;
using Levels.Helpers;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Levels.Procedural.LevelSpecific
{
    public class TheEscapeLevelSpawning : LevelSpawning
    {
        public int DistanceToMiddlePrefab = 350;
        public GameObject MiddlePrefab;
        public GameObject Scenary;

        private bool _spawnedMiddlePrefab;

        protected override GameObject GetTerrainToSpawn()
        {
            // The flag makes the middle piece a one-off even though later spawn points stay past
            // the distance.
            if (_nextSpawnPoint < DistanceToMiddlePrefab || _spawnedMiddlePrefab)
                return base.GetTerrainToSpawn();


            _spawnedMiddlePrefab = true;
            return MiddlePrefab;
        }
    }
}
