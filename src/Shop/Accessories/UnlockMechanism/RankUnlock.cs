/*
 * Stores one rank number, set in the Inspector, for other code to read.
 */
using UnityEngine;

namespace Shop.Accessories.UnlockMechanism
{
    public class RankUnlock : MonoBehaviour
    {
        public int RankToUnlock;
    }
}
