/*
 * Derives from PrefabConfiguration without adding any members of its own.
 */
using Levels.PrefabSpawning;

namespace Levels.Background
{
    public class BackgroundPrefabConfiguration : PrefabConfiguration
    {
        
    }
}
