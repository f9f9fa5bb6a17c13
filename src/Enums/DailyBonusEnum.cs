/*
 * Three daily bonus states, locked, unlocked or claimed, with Locked as the zero default.
 */
namespace Enums
{
    public enum DailyBonusEnum
    {
        Locked,
        Unlocked,
        Claimed
    }
}
