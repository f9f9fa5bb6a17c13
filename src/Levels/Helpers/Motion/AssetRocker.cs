/*
 * Rocks an object back and forth on up to three local axes, each between its own MinMax angles.
 * Every frame, each active axis computes a step from its range and speed and reverses direction
 * when its running angle reaches a bound. The step is clamped so that the angle stays within the
 * bounds, and all three steps are applied in one Rotate call. The angles are tracked relative to
 * the object's starting rotation, not read from the transform.
 */
using Levels.Helpers.Global;
using UnityEngine;

namespace Levels.Helpers.Motion
{
    [AddComponentMenu("Asset Rocker/Asset Rocker")]
    public class AssetRocker : MonoBehaviour
    {
        public bool RotateXActive;
        public MinMax XAngleMinAndMax;
        public float XRotationSpeed;
        
        /// <summary>
        /// This is the current direction for the X axis; Update flips it at each bound, so after
        /// start it no longer reflects the initial setting.
        /// </summary>
        public bool XRotateForwardFirst = true;
        
        private float _xRotateSpeed;
        /// <summary>
        /// This is the angle accumulated on X from the starting rotation; it starts at 0 and is
        /// kept within XAngleMinAndMax.
        /// </summary>
        private float _xDegreesRotated;
        
        public bool RotateYActive;
        public MinMax YAngleMinAndMax;
        public float YRotationSpeed;
        
        public bool YRotateForwardFirst = true;
        
        private float _yRotateSpeed;
        private float _yDegreesRotated;

        public bool RotateZActive;
        public MinMax ZAngleMinAndMax;
        public float ZRotationSpeed;
        
        public bool ZRotateForwardFirst = true;
        
        private float _zRotateSpeed;
        private float _zDegreesRotated;

        private void Update()
        {
            var xDegrees = 0f;
            var yDegrees = 0f;
            var zDegrees = 0f;

            if (RotateXActive)
            {
                // XRotationSpeed is the time in seconds to sweep the whole range: with -10 to 10
                // and a speed of 2, the axis turns 10 degrees per second, about 0.167 per frame at
                // 60 fps.
                _xRotateSpeed = ((XAngleMinAndMax.Maximum - XAngleMinAndMax.Minimum) / XRotationSpeed) * Time.deltaTime;

                // Reversal happens when the accumulated angle sits on or past a bound. A range
                // whose minimum is 0 starts on that bound, so the first frame flips to backward
                // and is clamped to a zero step, and the next frame flips forward again.
                if (_xDegreesRotated <= XAngleMinAndMax.Minimum || _xDegreesRotated >= XAngleMinAndMax.Maximum)
                {
                    XRotateForwardFirst = !XRotateForwardFirst;
                }
                
                xDegrees = XRotateForwardFirst ? _xRotateSpeed : -1f * _xRotateSpeed;
                
                // The step is cut to land exactly on the bound, which then triggers the reversal
                // on the next frame.
                if (XRotateForwardFirst && _xDegreesRotated + xDegrees > XAngleMinAndMax.Maximum)
                {
                    xDegrees = XAngleMinAndMax.Maximum - _xDegreesRotated;
                    _xDegreesRotated = XAngleMinAndMax.Maximum;
                }
                else if (!XRotateForwardFirst && _xDegreesRotated + xDegrees < XAngleMinAndMax.Minimum)
                {
                    xDegrees = XAngleMinAndMax.Minimum - _xDegreesRotated;
                    _xDegreesRotated = XAngleMinAndMax.Minimum;
                }
                else
                {
                    _xDegreesRotated += xDegrees;
                }
               
            }

            // Y and Z follow the same steps as X, each with its own settings and state.
            if (RotateYActive)
            {
                _yRotateSpeed = ((YAngleMinAndMax.Maximum - YAngleMinAndMax.Minimum) / YRotationSpeed) * Time.deltaTime;

                if (_yDegreesRotated <= YAngleMinAndMax.Minimum || _yDegreesRotated >= YAngleMinAndMax.Maximum)
                {
                    YRotateForwardFirst = !YRotateForwardFirst;
                }
                
                yDegrees = YRotateForwardFirst ? _yRotateSpeed : -1f * _yRotateSpeed;
                
                if (YRotateForwardFirst && _yDegreesRotated + yDegrees > YAngleMinAndMax.Maximum)
                {
                    yDegrees = YAngleMinAndMax.Maximum - _yDegreesRotated;
                    _yDegreesRotated = YAngleMinAndMax.Maximum;
                }
                else if (!YRotateForwardFirst && _yDegreesRotated + yDegrees < YAngleMinAndMax.Minimum)
                {
                    yDegrees = YAngleMinAndMax.Minimum - _yDegreesRotated;
                    _yDegreesRotated = YAngleMinAndMax.Minimum;
                }
                else
                {
                    _yDegreesRotated += yDegrees;
                }
            }

            if (RotateZActive)
            {
                _zRotateSpeed = ((ZAngleMinAndMax.Maximum - ZAngleMinAndMax.Minimum) / ZRotationSpeed) * Time.deltaTime;

                if (_zDegreesRotated <= ZAngleMinAndMax.Minimum || _zDegreesRotated >= ZAngleMinAndMax.Maximum)
                {
                    ZRotateForwardFirst = !ZRotateForwardFirst;
                }
                
                zDegrees = ZRotateForwardFirst ? _zRotateSpeed : -1f * _zRotateSpeed;
                
                if (ZRotateForwardFirst && _zDegreesRotated + zDegrees > ZAngleMinAndMax.Maximum)
                {
                    zDegrees = ZAngleMinAndMax.Maximum - _zDegreesRotated;
                    _zDegreesRotated = ZAngleMinAndMax.Maximum;
                }
                else if (!ZRotateForwardFirst && _zDegreesRotated + zDegrees < ZAngleMinAndMax.Minimum)
                {
                    zDegrees = ZAngleMinAndMax.Minimum - _zDegreesRotated;
                    _zDegreesRotated = ZAngleMinAndMax.Minimum;
                }
                else
                {
                    _zDegreesRotated += zDegrees;
                }
            }

            gameObject.transform.Rotate(xDegrees, yDegrees, zDegrees);
        }
    }
}
