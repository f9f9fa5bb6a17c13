using Levels.Helpers.Global;
using UnityEngine;

namespace Animation
{
    /// <summary>
    /// Swings an object back and forth about its y axis at Speed degrees per second. It tracks the
    /// turned angle in _rotated and reverses whenever that reaches MinMax.Maximum or
    /// MinMax.Minimum. With Speed 45 and bounds -30 and 30, a full bound-to-bound swing takes about
    /// 1.3 seconds.
    /// </summary>
    public class RotateWingsAnimation : MonoBehaviour
    {
        public float Speed = 45.0f;
        public bool CW = true;
        private float _rotatey;
        public MinMax MinMax;
        private float _rotated = 0;

        void Start()
        {
            _rotatey = Speed * (CW ? 1 : -1);
        }

        void Update()
        {
            _rotated += _rotatey * Time.deltaTime;
            if (_rotated >= MinMax.Maximum || _rotated <= MinMax.Minimum)
            {
                CW = !CW;
                _rotatey = _rotatey * -1;
            }

            gameObject.transform.Rotate(0, _rotatey * Time.deltaTime, 0);
        }
    }
}
