using System;
using UnityEngine;

namespace Levels.PrefabSpawning
{
    /// <summary>
    /// Base class, to be used alongside a prefab. This contain the minimum amount of data that we need to be able to spawn in assessible levels
    /// </summary>
    public class PrefabConfiguration : MonoBehaviour
    {
        public Vector2 MinMaxXSpawnPoint;
        public Vector2 MinMaxYSpawnPoint;
        public Vector2 MinMaxZSpawnPoint;
        public float PrefabLength { get; protected set; }

        private float? _halfLength;
        public float HalfLength
        {
            get
            {
                if (!_halfLength.HasValue)
                {
                    _halfLength = (PrefabLength / 2);
                }
                return _halfLength.Value;
            }
        }
    }
}
