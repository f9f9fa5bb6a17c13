/*
 * Terrain prefab roles, with Ground as zero, the default for an unset value.
 */
namespace Enums
{
    public enum PrefabTerrainType
    {
        Ground = 0,
        StartPlatform = 1,
        RestartPlatform = 2,
        EndPlatform = 3,
        Collectable = 4
    }
}
