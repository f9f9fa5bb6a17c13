/*
 * Swings an object about its local Y axis between the MinMax angles at a constant rate, reversing
 * at each bound. The swing angle is tracked from the starting rotation.
 */
using Levels.Helpers.Global;
using UnityEngine;

namespace Levels.Helpers.Motion
{
    [AddComponentMenu("Asset Rocker/Wing Rocker")]
    public class WingRocker : MonoBehaviour
    {
        public bool RotateYActive;
        public bool YRotateForwardFirst = true;
        public MinMax YAngleMinAndMax;
        public float YRotationSpeed;

        private float _yDegreesRotated;

        private bool _rotatingForward;
        private int _multiplier;

        private float _currentYDegreesRotated;

        private void Start()
        {
            // The start direction is read only here, so changing YRotateForwardFirst after Start
            // has no effect.
            _multiplier = YRotateForwardFirst ? 1 : -1;

            _rotatingForward = YRotateForwardFirst;
        }

        private void Update()
        {
            var yDegrees = 0f;

            if (RotateYActive)
            {
                // Dividing by 1 / deltaTime is the same as multiplying by it, so YRotationSpeed is
                // in degrees per second: 90 at 0.02 s per frame gives a 1.8 degree step.
                yDegrees = _multiplier * (YRotationSpeed / (1 / Time.deltaTime));
                if (_rotatingForward && _currentYDegreesRotated + yDegrees >= YAngleMinAndMax.Maximum)
                {
                    yDegrees = YAngleMinAndMax.Maximum - _currentYDegreesRotated;
                    _rotatingForward = false;
                    _multiplier = -1;
                }
                else if (!_rotatingForward && _currentYDegreesRotated + yDegrees <= YAngleMinAndMax.Minimum)
                {
                    yDegrees = YAngleMinAndMax.Minimum - _currentYDegreesRotated;
                    _rotatingForward = true;
                    _multiplier = 1;
                }
                
                _currentYDegreesRotated += yDegrees;

            }
            
            gameObject.transform.Rotate(0f, yDegrees,0f);

        }
    }
}
