/*
 * Outfit slots 0 to 5; All is 6, the number of slots before it.
 */
namespace Enums
{
    public enum OutfitTypeEnum
    {
        Head = 0,
        Body = 1,
        Arms = 2,
        Material = 3,
        Shoes = 4,
        Premium = 5,

        All = 6,
    }
}
