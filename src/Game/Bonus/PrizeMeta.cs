/*
 * Serializable so prize lists can be filled in the Unity inspector.
 */
using System;
using UnityEngine;

namespace Game.Bonus
{
    [Serializable]
    public class PrizeMeta
    {
        public int Quantity;
        public Sprite Image;

        public PrizeTypeEnum PrizeType;
    }
}
