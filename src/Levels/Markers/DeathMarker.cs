/*
 * Places a marker where the player last died once the rocket is within 40 units of that distance,
 * and disables the marker's child physics as the rocket reaches it. The rocket is found by name
 * every frame, and distances come from the global player state.
 */
using Base;
using JetBrains.Annotations;
using UnityEngine;

namespace Levels.Markers
{
    public class DeathMarker : MonoBehaviour
    {
        public GameObject DeathMarkerGO;
        public GameObject InstantiatedMarker;
        
        private bool _deactivatedMarker;

        // Use this for initialization
        void Start ()
        {
            InstantiatedMarker = null;
        }
	
        // Update is called once per frame
        void Update()
        {
            var playerState = GlobalControl.Instance.CurrentPlayerState;
            var rocket = GameObject.Find(StringLiterals.BBRocketCharacterName);

            //Instantiate
            if (InstantiatedMarker == null && playerState.DistanceOfLastDeath - playerState.LevelDistanceRun < 40)
            {
                // Level distance is mapped into world x relative to the rocket: death at 500, run
                // 470 and rocket x 10 give marker x 40.
                var pos = new Vector3((float)playerState.DistanceOfLastDeath + (rocket.transform.position.x - (float)playerState.LevelDistanceRun), rocket.transform.position.y, rocket.transform.position.z);
                InstantiatedMarker = Instantiate(DeathMarkerGO, pos, rocket.transform.rotation);
                InstantiatedMarker.transform.parent = rocket.transform.parent;
            }

            //Deactivate
            if (InstantiatedMarker != null && !_deactivatedMarker && (InstantiatedMarker.transform.position.x - rocket.transform.position.x) < 5)
            {
                for (int i = 0; i < InstantiatedMarker.transform.childCount; i++)
                {
                    var child = InstantiatedMarker.transform.GetChild(i);
                    DeactivateGameObject(child.gameObject);
                }

                _deactivatedMarker = true;
            }
        }

        private void DeactivateGameObject(GameObject goToDeactivate)
        {
            goToDeactivate.GetComponent<MeshCollider>().enabled = false;
            goToDeactivate.GetComponent<Rigidbody>().useGravity = false;
        }

    }
}
