/*
 * Drives the intensity of a VHS_Effect on the main camera from the player's x position. The effect
 * is on only while x lies in [ActivateAt, DeactivateAt), and its intensity scales linearly from
 * MinimumShakeValue to MaximumShakeValue across that range. The player is looked up by tag until
 * found.
 */
using Base;
using UnityEngine;

namespace Game.LevelSpecific.TheEscape
{
    public class GroundShake : MonoBehaviour
    {
        public float ActivateAt;
        public float DeactivateAt;
        public float MaximumShakeValue = 0.02f;
        public float MinimumShakeValue;
        VHS_Effect _groundShakeScript;
        GameObject _player;

        void Start()
        {
            FindPlayer();

            if (Camera.main != null)
            {
                _groundShakeScript = Camera.main.GetComponent<VHS_Effect>();
            }
        }
        void FindPlayer()
        {
            _player = GameObject.FindGameObjectWithTag(StringLiterals.PlayerTagStr);
        }
        void Update()
        {
            if (_player == null)
            {
                FindPlayer();
                if (_player == null)
                {
                    return;
                }
            }

            if (_player.transform.position.x < ActivateAt)
            {
                _groundShakeScript.enabled = false;
                return;
            }

            // If DeactivateAt is not above ActivateAt, every x fails one of these two checks, so
            // the division below never sees a zero range.
            if (_player.transform.position.x >= DeactivateAt)
            {
                _groundShakeScript.enabled = false;
                return;
            }

            // Example: ActivateAt 100, DeactivateAt 200, minimum 0 and maximum 0.02 with the
            // player at x 150 give half the range, an intensity of 0.01.
            _groundShakeScript.enabled = true;

            //Takes current position and scales the new number from our shake values
            var newShakeValue = ((_player.transform.position.x - ActivateAt) / (DeactivateAt - ActivateAt)) *
                                (MaximumShakeValue - MinimumShakeValue) + MinimumShakeValue;
            _groundShakeScript._textureIntensity = newShakeValue;
        }
    }
}
