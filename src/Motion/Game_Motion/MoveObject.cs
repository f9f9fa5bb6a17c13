/*
 * Moves its object at a constant velocity. Awake scales the normalized direction by Speed once.
 * Each physics step then translates the object in its local space by that velocity times the fixed
 * time step.
 */
using UnityEngine;

namespace Motion.Game_Motion
{
    /// <summary>
    /// Class that handles the motion of an object in 3D
    /// </summary>
    public class MoveObject : MonoBehaviour
    {
        public int Speed;
        public Vector3 Vector;
        private float _xVelocity;
        private float _yVelocity;
        private float _zVelocity;

        private void Awake()
        {
            Vector.Normalize();
            Vector3 actualVector = Vector * Speed;
            _xVelocity = actualVector.x;
            _yVelocity = actualVector.y;
            _zVelocity = actualVector.z;
        }

        private void FixedUpdate()
        {
            transform.Translate(_xVelocity * Time.fixedDeltaTime, _yVelocity * Time.fixedDeltaTime, _zVelocity * Time.fixedDeltaTime);
        }
    }
}
