/*
 * Terrain placement ranges M0To100 through M500To600, with Everywhere = 0 as the default.
 */
using UnityEngine;
using Enums;


namespace Levels.PrefabSpawning
{
    public enum TerrainPositionEnum
    {
        Everywhere = 0,
        M0To100 = 1,
        M100To200 = 2,
        M200To300 = 3,
        M300To400 = 4,
        M400To500 = 5,
        M500To600 = 6
    }
}
