/*
 * Spins its object every physics step by per-axis rates in degrees per second, each scaled by the
 * fixed time step; for example, RotateYSpeed 90 turns it a quarter turn each second.
 */
using UnityEngine;

namespace Motion.Game_Motion
{
    /// <summary>
    /// Handles object rotation in 3D
    /// </summary>
    public class RotateObject3D : MonoBehaviour
    {
        public int RotateXSpeed;
        public int RotateYSpeed;
        public int RotateZSpeed;

        void FixedUpdate()
        {
            transform.Rotate(new Vector3(RotateXSpeed * Time.fixedDeltaTime, RotateYSpeed * Time.fixedDeltaTime, RotateZSpeed * Time.fixedDeltaTime));
        }
    }
}
