/*
 * Add-on packs numbered 1 to 3, with None as zero, the default value.
 */
namespace Enums
{
    public enum DLCPackEnum
    {
        None = 0,
        DLC1 = 1,
        DLC2 = 2,
        DLC3 = 3,
    }
}
