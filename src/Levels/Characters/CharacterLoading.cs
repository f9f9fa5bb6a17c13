/*
 * Builds the player at scene start. Awake loads the player prefab from Resources and instantiates
 * it under the object tagged as the character base. It applies the equipped outfit, optionally
 * overrides movement values on the player's PlayerMove component, and moves the player to
 * SpawnLocation. It then destroys the scene's main camera, instantiates the first camera asset
 * found for the current level, and reparents that camera's Camera to the character base.
 */
using Base;
using Levels.Helpers;
using Motion.Player_Motion;
using UnityEngine;

namespace Levels.Characters
{
    public class CharacterLoading : MonoBehaviour
    {
        public Vector3 SpawnLocation;

        /// <summary>
        /// Each override is applied only when its matching Overide flag below is set and the player
        /// has a PlayerMove component.
        /// </summary>
        public int PlayerSpeedOverride = 10;
        public float PlayerJumpVelocityOverride = 8f;

        public bool OveridePlayerSpeed;
        public bool OveridePlayerJumpVelocity;
        
        private GameObject _characterBaseGO;
        private GameObject _player;

        private void Awake()
        {
            _characterBaseGO = GameObject.FindGameObjectWithTag(StringLiterals.CharacterBaseStr);
            var playerResource = Resources.Load<GameObject>(ResourceLocationHelper.GetPlayerResourceLocation());
            
            _player = Instantiate<GameObject>(playerResource,_characterBaseGO.transform);
            _player.name = StringLiterals.BBRocketCharacterName;

            OutfitLoader.CreateComponent(_player, _player).SetupEquippedOutfit();

            //Overiding Player Speed
            var playerMove = _player.GetComponent<PlayerMove>();
            if (playerMove != null)
            {
                if (OveridePlayerSpeed)
                {
                    playerMove.PlayerSpeed = PlayerSpeedOverride;
                }

                if (OveridePlayerJumpVelocity)
                {
                    playerMove.JumpVelocity = PlayerJumpVelocityOverride;
                }
            }
            
            // Setting transform.position sets a world position, so SpawnLocation is not relative
            // to the character base even though the player is parented to it.
            _player.transform.position = SpawnLocation;

            if (Camera.main != null)
            {
                Destroy(Camera.main.gameObject);
            }
            
            //Player Camera
            var playerCamera = Instantiate(Resources.LoadAll<GameObject>(ResourceLocationHelper.GetCameraAssetLocation(GlobalControl.Instance.CurrentGameLevel))[0]);
            // the scene's camera is destroyed only at the end of the frame, so Camera.main may still answer it
            playerCamera.GetComponentInChildren<Camera>().transform.parent = _player.transform.parent.transform;
        }
    }
}
