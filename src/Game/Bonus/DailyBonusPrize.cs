/*
 * Plain data describing one daily prize: its sprite, type and amount.
 */
using UnityEngine;

namespace Game.Bonus
{
    public class DailyBonusPrize
    {
        public Sprite Image;
        public PrizeTypeEnum PrizeType;
        public int Quantity;
    }
}
