/*
 * Holds an inspector-assigned array of limb objects for an accessory.
 */
using Game.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Shop.Accessories
{
    public class AccessoryLimbHolder : MonoBehaviour
    {
        public GameObject[] Limbs;
    }
}
