/*
 * Moves each object that carried the background tag when Start ran so that it follows the player
 * horizontally every frame, and vertically too unless FixYPosition is set. Start caches those
 * objects and the player. CharacterRespawned changes which player object is followed.
 */
using Base;
using UnityEngine;

namespace Levels.Background
{
    public class BackgroundImageController: MonoBehaviour
    {
        public float XOffset = StaticNumbers.BackgroundXOffset;
        public float YOffset = StaticNumbers.BackgroundYOffset;
        public bool FixYPosition = true;

        private GameObject[] _backgroundGOs;
        private GameObject _player;

        void Start()
        {
            _backgroundGOs = GameObject.FindGameObjectsWithTag(StringLiterals.BackgroundTagStr);
            _player = GameObject.FindGameObjectWithTag(StringLiterals.PlayerTagStr);
        }

        void Update()
        {
            if(_backgroundGOs != null)
            {
                foreach (var backgroundGO in _backgroundGOs)
                {
                    var playerX = _player.transform.position.x;
                    var playerY = _player.transform.position.y;
                    
                    // X always copies the player. Y keeps the background's own height while
                    // FixYPosition is true, and Z never changes.
                    backgroundGO.transform.position = new Vector3(playerX, FixYPosition ? backgroundGO.transform.position.y: playerY, backgroundGO.transform.position.z);
                }
            }
        }

        public void CharacterRespawned()
        {
            // Several objects may carry the player tag after a respawn. The last one whose
            // MotionState is not Dead becomes the followed player, and objects without a
            // MotionState are skipped.
            var playerObjectsGOs = GameObject.FindGameObjectsWithTag(StringLiterals.PlayerTagStr);
            foreach (var go in playerObjectsGOs)
            {
                var state = go.GetComponent<State.MotionState>();
                if (state != null && state.GetMotionState != Enums.BoomBotRunningStateEnum.Dead)
                {
                    _player = go;
                }
            }
        }
    }
}
