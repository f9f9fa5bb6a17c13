/*
 * Pairs a spawned collectable GameObject with its point in space and type, exposed through
 * ISpawnedAsset so passed collectables can be removed and destroyed like terrain; only Collected
 * can change after construction.
 */
using UnityEngine;

namespace Levels.PrefabSpawning
{
    public class SpawnedCollectable : ISpawnedAsset
    {
        public SpawnedCollectable(Position.AssetPointInSpace assetPIS, GameObject spawnedCollectable, Enums.CollectableTypeEnum collectableType)
        {
            AssetPointInSpace = assetPIS;
            CollectableType = collectableType;
            SpawnedTerrainGO = spawnedCollectable;
        }
        
        public GameObject SpawnedTerrainGO { get; private set; }
        public Position.AssetPointInSpace AssetPointInSpace { get; private set; }
        public bool Collected { get; set; }
        public Enums.CollectableTypeEnum CollectableType { get; private set; }
    }
}
