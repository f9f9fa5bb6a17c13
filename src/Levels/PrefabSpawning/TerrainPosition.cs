using UnityEngine;

namespace Levels.PrefabSpawning
{
    /// <summary>
    /// Class is applied to each running platform of a specific prefab. This is so that we can identify intersecting posisitons in a platform and only spawn in what we want e.g. all obstructions except collectables are clashing, reject
    /// </summary>
    public class TerrainPosition : MonoBehaviour
    {
        public bool CanBeUsedAnywhere = true;
        public bool m_0To100m;
        public bool m_100To200m;
        public bool m_200To300m;
        public bool m_300To400m;
        public bool m_400To500m;
        public bool m_500To600m;
    }
}
