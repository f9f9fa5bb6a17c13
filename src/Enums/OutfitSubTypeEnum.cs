/*
 * Limb slots; None is 4, so the zero default value is LeftArm.
 */
namespace Enums
{
    public enum OutfitSubTypeEnum
    {
        LeftArm = 0,
        RightArm = 1,
        LeftFoot = 2,
        RightFoot = 3,
        None = 4
    }
}
