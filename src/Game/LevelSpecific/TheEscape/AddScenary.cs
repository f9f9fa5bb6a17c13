/*
 * When the player enters, spawns an active copy of Scenary 150 units ahead on x at y and z 0, and
 * sets the main camera's background to blue. Each entry spawns another copy.
 */
using Base;
using UnityEngine;

namespace Game.LevelSpecific.TheEscape
{
    public class AddScenary : MonoBehaviour
    {
        public GameObject Scenary;
        void OnTriggerEnter(Collider trigger)
        {
            if (trigger.gameObject.CompareTag(StringLiterals.PlayerTagStr))
            {
                var g = Instantiate(Scenary, new Vector3(trigger.gameObject.transform.position.x + 150, 0, 0), Quaternion.identity);
                g.SetActive(true);
                Camera.main.backgroundColor = Color.blue;
            }
        }
    }
}
