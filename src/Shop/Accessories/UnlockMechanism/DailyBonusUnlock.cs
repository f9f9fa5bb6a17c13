/*
 * Stores one day number, set in the Inspector, for other code to read.
 */
using UnityEngine;

namespace Shop.Accessories.UnlockMechanism
{
    public class DailyBonusUnlock : MonoBehaviour
    {
        public int Day;
    }
}
