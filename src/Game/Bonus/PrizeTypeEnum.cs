/*
 * Prize kinds a bonus box can award: an accessory, tokens or fusion cells.
 */
using Enums;
using UnityEngine;



namespace Game.Bonus
{
    public enum PrizeTypeEnum
    {
        Accessory,
        Tokens,
        FusionCells
    }
}
