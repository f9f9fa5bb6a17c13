/*
 * Holds inspector-assigned default part objects for the head, body, arms and legs.
 */
using UnityEngine;

namespace Character
{
    public class RocketDefaultParts : MonoBehaviour
    {
        public GameObject[] HeadParts;
        public GameObject[] BodyParts;
        public GameObject[] ArmParts;
        public GameObject[] LegParts;
    }
}
