using UnityEngine;

namespace Levels.PrefabSpawning
{
    /// <summary>
    /// Contains the spawned terrains, they are currently limited to the main running platforms
    /// </summary>
    public class SpawnedTerrain : ISpawnedAsset
    {
        public SpawnedTerrain(Position.AssetPointInSpace assetPointInSpace, GameObject spawnedTerrain)
        {
            AssetPointInSpace = assetPointInSpace;
            SpawnedTerrainGO = spawnedTerrain;
        }

        public GameObject SpawnedTerrainGO { get; private set; }
        public Position.AssetPointInSpace AssetPointInSpace { get; private set; }      
    }
}
