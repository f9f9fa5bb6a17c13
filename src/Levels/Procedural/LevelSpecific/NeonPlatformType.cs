using Base;
using JetBrains.Annotations;
using UnityEngine;

namespace Levels.Procedural.LevelSpecific
{
    /// <summary>
    /// Class that determines what colour variation it is. This could be also used as geomerty (not just colour)
    /// </summary>
    public class NeonPlatformType : MonoBehaviour
    {
        public NeonColourEnum NeonColour;
    }
}
