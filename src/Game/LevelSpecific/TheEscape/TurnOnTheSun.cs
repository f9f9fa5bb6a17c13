/*
 * Sets TheSun's intensity to SunLightIntensity the first time the player's x passes
 * DistanceToActivate. _activated keeps this from repeating, and the player is looked up by tag
 * until found.
 */
using Base;
using UnityEngine;

namespace Game.LevelSpecific.TheEscape
{
    public class TurnOnTheSun : MonoBehaviour
    {
        public float SunLightIntensity = 1f;
        public float DistanceToActivate;
        public Light TheSun;
        GameObject _player;
        bool _activated;

        void Start()
        {
            FindPlayer();
        }

        void FindPlayer()
        {
            _player = GameObject.FindGameObjectWithTag(StringLiterals.PlayerTagStr);
        }

        void LateUpdate()
        {
            if (_player == null)
            {
                FindPlayer();
                if (_player == null)
                {
                    return;
                }
            }

            // The comparison is strict, so an x equal to DistanceToActivate does not yet switch
            // the light on.
            if (_activated || _player.transform.position.x <= DistanceToActivate)
            {
                return;
            }

                TheSun.intensity = SunLightIntensity;
            _activated = true;
        }
    }
}
