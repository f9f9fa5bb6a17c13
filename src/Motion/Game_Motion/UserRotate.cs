using UnityEngine;

namespace Motion.Game_Motion
{
    /// <summary>
    /// Function that lets user rotate a 3D renderer using mouse drag
    /// </summary>
    public class UserRotate : MonoBehaviour
    {
        // speed of mouse dragging to rotation
        private float rotationSpeed = 2.5f;

        void OnMouseDrag()
        {
            // rotate the object based on the speed variable
            float rotationX = Input.GetAxis("Mouse X") * rotationSpeed;

            transform.Rotate(Vector3.down, rotationX);
        }
    }
}
