/*
 * Three save profile slots, Slot1 to Slot3, with implicit values 0 to 2.
 */
namespace Enums
{
    public enum ProfileSlotEnum
    {
        Slot1,
        Slot2,
        Slot3
    }
}
