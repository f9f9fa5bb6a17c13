using UnityEngine;

namespace Levels.PrefabSpawning
{
    /// <summary>
    /// Contains the actual metrics of the terrain prefab once it is instantiated
    /// </summary>
    public class PrefabMetrics
    {
        public float PrefabSize;
        public float LastXPositionOfGround;
        public float CentreXPosition;
    }
}
