/*
 * Pulses an object's x and y scale between MinSize and MaxSize at ChangeSpeed units per second,
 * reversing whenever the scale sits on a bound.
 */
using System;
using UnityEngine;


namespace Animation
{
    public class GrowAndShrinkImage : MonoBehaviour
    {
        public float MaxSize = 1.0f;
        public float MinSize = 0.8f;
        public float ChangeSpeed = 3.0f;
        bool _forwards = true;
        private float _deltaChange;

        void Start()
        {
            // ChangeSpeed is read only once here, so later edits to it have no effect.
            _deltaChange = ChangeSpeed;
        }

        void Update()
        {
            var currentScale = gameObject.transform.localScale;

            var precision = 0.000001;

            if (Math.Abs(currentScale.x - MaxSize) < precision)
            {
                _forwards = false;
            }
            else if (Math.Abs(currentScale.x - MinSize) < precision)
            {
                _forwards = true;
            }

            // Overshoot is clamped onto the bound so the next frame's tolerance check matches. At
            // 0.98, speed 3 and a 0.016 s frame, 1.028 becomes 1.0 and the next frame reverses.
            var newX = currentScale.x + (_forwards ? 1 : -1) * _deltaChange * Time.deltaTime;
            if (_forwards && newX > MaxSize)
            {
                newX = MaxSize;
            }
            if (!_forwards && newX < MinSize)
            {
                newX = MinSize;
            }
            gameObject.transform.localScale = new Vector3(newX, newX);
        }
    }
}
