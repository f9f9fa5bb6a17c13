/*
 * A serializable pair of float bounds, so it shows as editable fields in the Unity inspector.
 */
using System;
using UnityEngine;

namespace Levels.Helpers.Global
{
    [Serializable]
    public class MinMax
    {
        public float Minimum;
        public float Maximum;
    }
}
