using UnityEngine;

namespace Motion.Game_Motion
{
    /// <summary>
    /// Handles rotation of an object in 3D
    /// </summary>
    public class RotateObject : MonoBehaviour
    {
        public int RotateSpeed;

        void FixedUpdate()
        {
            transform.Rotate(Vector3.up * RotateSpeed * Time.fixedDeltaTime);
        }
    }
}
