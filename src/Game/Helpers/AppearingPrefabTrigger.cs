/*
 * Hides the listed objects at start and shows them all when any collider enters this trigger; no
 * tag is checked, so anything entering counts.
 */
using UnityEngine;

namespace Game.Helpers
{
    public class AppearingPrefabTrigger : MonoBehaviour
    {
        public GameObject[] AssetsToAppear;
        void Start()
        {
            foreach (var go in AssetsToAppear)
            {
                go.SetActive(false);
            }
        }
        void OnTriggerEnter(Collider other)
        {
            foreach (var go in AssetsToAppear)
            {
                go.SetActive(true);
            }
        }
    }
}
