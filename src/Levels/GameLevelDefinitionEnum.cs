/*
 * Level categories: normal, DLC, bonus or tutorial, with Normal as the zero default.
 */
namespace Levels
{
    public enum GameLevelDefinitionEnum
    {
        Normal = 0,
        DLC = 1,
        Bonus = 2,
        Tutorial = 3
    }
}
