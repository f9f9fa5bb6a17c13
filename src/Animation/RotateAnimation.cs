/*
 * Spins an object about its z axis at Speed degrees per second, with CW fixing the sign of the
 * rate once at Start.
 */
using UnityEngine;

namespace Animation
{
    public class RotateAnimation : MonoBehaviour
    {
        public float Speed = 45.0f;

        public bool CW = true;

        private float _rotateZ;

        void Start()
        {
            _rotateZ = Speed * (CW ? 1 : -1);
        }

        void Update()
        {
            gameObject.transform.Rotate(0, 0,  _rotateZ * Time.deltaTime);
        }
    }
}
