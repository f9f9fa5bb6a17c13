/*
 * Kinds of consumable, of which SecondLife is the only member.
 */
using UnityEngine;






namespace Enums
{
    public enum ConsumableTypeEnum
    {
        SecondLife
    }
}
