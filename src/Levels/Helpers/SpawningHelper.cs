using System;
using System.Collections.Generic;
using System.Linq;
using Base;
using Levels.PrefabSpawning;
using UnityEngine;

namespace Levels.Helpers
{
    public class SpawningHelper : MonoBehaviour
    {
        public static void GarbageCollectPassedAssets(List<ISpawnedAsset> collectionOfAssets, float pivotXPosition,
            double minDistanceForGCTerrain, bool fromStartOfAsset = false, bool zeroDistanceOverride = false) //pivotXPosition is asset its object, this is how we set how far behind it needs to go
        {
            var removals = new List<ISpawnedAsset>();

            foreach (var runningTerrain in collectionOfAssets)
            {

                if (pivotXPosition - (fromStartOfAsset ? runningTerrain.AssetPointInSpace.XStartPosition : runningTerrain.AssetPointInSpace.XEndPosition) < (zeroDistanceOverride ? 0 : minDistanceForGCTerrain))
                {
                    continue;
                }
                //Remove running platform and terrain (cant remove both)
                removals.Add(runningTerrain);
            }

            foreach (var removal in removals)
            {
                var terrain = removal.SpawnedTerrainGO;
                collectionOfAssets.Remove(removal);
                Destroy(terrain);
            }
        }

        public static float GetSpawnHeightAtPosition(GameObject terrain, float spawnPosition)
        {
            var objs = new List<GameObject>();

            if (terrain.transform.childCount > 0) //Is a group of terrain combined together e.g. platform, wall
            {
                //Only check for the ground if it (there) has any parts
                foreach (Transform subTerrain in terrain.transform)
                {
                    if (subTerrain.gameObject.CompareTag(StringLiterals.GroundStr))
                    {
                        objs.Add(subTerrain.gameObject);
                    }
                }
            }
            else //Single terrain part
            {
                objs.Add(terrain);
            }

            var maxY = 0f;

            //Get the height of the terrain block closest to the spawn position
            var renderers = objs.Select(x => x.GetComponent<Renderer>()).ToList();

            float? closestX = null;

            foreach (var renderer in renderers)
            {
                if (renderer != null)
                {
                    //Get end of renderer on the x axis
                    var xPoint = Math.Abs(renderer.bounds.ClosestPoint(new Vector3(spawnPosition, 0, 0)).x - spawnPosition);

                    if (closestX != null && xPoint >= closestX) //Is there a y axis I wouldnt have encountered? if not skip and move onto next point
                    {
                        continue;
                    }

                    closestX = xPoint;
                    maxY = renderer.bounds.max.y + 1;
                }
            }

            return maxY;
        }
    }
}
