/*
 * Spawns terrain in a repeating colour cycle. Prefabs carrying a NeonPlatformType are grouped by
 * colour when the base hands them over. Each request takes the current colour's group, advances
 * the colour, and passes the group to the base's ProcessTerrainToSpawn. Starting at Blue, groups
 * come out Blue, Yellow, Pink, Blue and so on.
 */
using System;
using Levels.Collectables;
using Levels.PrefabSpawning;
using System.Collections.Generic;
using Base;
using Enums;
using JetBrains.Annotations;
using Levels;
using Levels.Helpers;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Levels.Procedural.LevelSpecific
{
    /// <summary>
    /// This is a specific level that simply alternates colours, there are different sets of neon coloured sets of terrain, they are alternated when terrain needs to be spawned.
    /// </summary>
    public class NeonLevelSpawning : LevelSpawning
    {
        public NeonColourEnum StartingColour;
        public Dictionary<NeonColourEnum, List<GameObject>> TerrainHolder; //Colour, prefabToSpawn

        public NeonLevelSpawning()
        {
            // Created in the constructor so the dictionary exists before prefabs are grouped.
            TerrainHolder = new Dictionary<NeonColourEnum, List<GameObject>>();
        }

        protected override void ProcessTerrainPrefabs(GameObject[] terrainPrefabs)
        {
            foreach (var terrainObj in terrainPrefabs)
            {
                // Prefabs without a NeonPlatformType are left out of every colour group.
                var lvlType = terrainObj.GetComponent<NeonPlatformType>();

                if (lvlType != null)
                {
                    AddToNeonHolder(lvlType.NeonColour, terrainObj);
                }
            }
        }

        private void AddToNeonHolder(NeonColourEnum neonColour, GameObject platform)
        {
            if (TerrainHolder.ContainsKey(neonColour))
            {
                TerrainHolder[neonColour].Add(platform);
            }
            else
            {
                TerrainHolder.Add(neonColour, new List<GameObject> {platform});
            }
        }

        protected override GameObject GetTerrainToSpawn()
        {
            // The indexer throws if no prefab had this colour, so every colour the cycle reaches
            // needs at least one prefab.
            var platformTypes = TerrainHolder[StartingColour];
            StartingColour = GetNextColour();
            return ProcessTerrainToSpawn(platformTypes);
        }

        private NeonColourEnum GetNextColour()
        {
            switch (StartingColour)
            {
                case NeonColourEnum.Pink: return NeonColourEnum.Blue;
                case NeonColourEnum.Blue: return NeonColourEnum.Yellow;
                case NeonColourEnum.Yellow: return NeonColourEnum.Pink;
                // Any colour outside the three-step cycle moves to Yellow.
                default: return NeonColourEnum.Yellow;
            }
        }
    }
}
