/*
 * Collectable kinds with fixed integers, since Unity saves serialized enum fields as numbers;
 * Token, a pickup counted toward the level's tokens, is appended as 4.
 */
using System;

namespace Enums
{
    [Serializable]
    public enum CollectableTypeEnum
    {
        PointsOnly = 0,
        NormalCollectable = 1,
        LevelUnlockable = 2,
        RocketLetter = 3,
        Token = 4
    }
}
