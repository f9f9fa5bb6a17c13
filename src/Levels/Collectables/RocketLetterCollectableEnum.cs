/*
 * Letters 0 to 5 spell ROCKET in order, and NA = 6 marks none.
 */
namespace Levels.Collectables
{
    public enum RocketLetterCollectableEnum
    {
        R = 0,
        O = 1,
        C = 2,
        K = 3,
        E = 4,
        T = 5,
        NA = 6
    }
}
