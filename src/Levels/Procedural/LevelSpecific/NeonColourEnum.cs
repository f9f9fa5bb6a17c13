/*
 * Neon colour choices for level-specific spawning: Pink, Blue or Yellow, with values 0 to 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;






namespace Levels.Procedural.LevelSpecific {
    public enum NeonColourEnum
    {
        Pink,
        Blue,
        Yellow
    }
}
