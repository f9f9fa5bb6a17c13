/*
 * Pairs a spawned terrain GameObject with its AssetPointInSpace.
 */
using UnityEngine;






namespace Levels.PrefabSpawning {
public interface ISpawnedAsset
    {
        GameObject SpawnedTerrainGO { get; }
        Position.AssetPointInSpace AssetPointInSpace { get; }
    }
}
