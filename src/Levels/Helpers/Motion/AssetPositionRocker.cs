/*
 * Swings the object back and forth between a minimum and maximum offset on each enabled axis,
 * using local-space Translate, once the game clock passes DelayTimer. The offset on each axis is
 * tracked from the requested moves and starts at zero, so the range is relative to where the
 * object sits when rocking begins. Direction flips whenever the tracked offset touches either
 * bound.
 */
using UnityEngine;

namespace Levels.Helpers.Motion
{
    public class AssetPositionRocker : MonoBehaviour
    {
        public float DelayTimer;

        public bool MoveOnXAxisActive;
        public Global.MinMax XPositionMinAndMax;
        public float XMovementSpeed;
        private float _xMoveSpeed;
        private float _xPositionMoved;
        /// <summary>
        /// Initial direction flag; the bound check in Update may flip it before the first step,
        /// e.g. when the zero starting offset already equals the minimum.
        /// </summary>
        public bool XMoveForwardFirst = true;

        public bool MoveOnyAxisActive;
        public Global.MinMax YPositionMinAndMax;
        public float YMovementSpeed;
        private float _yMoveSpeed;
        private float _yPositionMoved;
        public bool YMoveForwardFirst = true;

        public bool MoveOnzAxisActive;
        public Global.MinMax ZPositionMinAndMax;
        public float ZMovementSpeed;
        private float _zMoveSpeed;
        private float _zPositionMoved;
        public bool ZMoveForwardFirst = true;

        void Update()
        {
            if (Time.time <= DelayTimer)
            {
                return;
            }

            var xMove = 0f;
            var yMove = 0f;
            var zMove = 0f;

            if (MoveOnXAxisActive)
            {
                // The speed field acts as the time for one full sweep: range divided by speed
                // gives units per second, so min -2, max 2 and speed 4 move 1 unit per second and
                // cross the range in 4 s.
                _xMoveSpeed = ((XPositionMinAndMax.Maximum - XPositionMinAndMax.Minimum) / XMovementSpeed) * Time.deltaTime;

                if (_xPositionMoved <= XPositionMinAndMax.Minimum || _xPositionMoved >= XPositionMinAndMax.Maximum)
                {
                    XMoveForwardFirst = !XMoveForwardFirst;
                }

                xMove = XMoveForwardFirst ? _xMoveSpeed : -1 * _xMoveSpeed;
                // Clamping the target and moving only the difference lands the offset exactly on a
                // bound, which makes the next frame's check flip direction.
                xMove = Mathf.Clamp(_xPositionMoved + xMove, XPositionMinAndMax.Minimum, XPositionMinAndMax.Maximum) - _xPositionMoved;

                _xPositionMoved += xMove;
            }

            if (MoveOnyAxisActive)
            {
                _yMoveSpeed = ((YPositionMinAndMax.Maximum - YPositionMinAndMax.Minimum) / YMovementSpeed) * Time.deltaTime;

                if (_yPositionMoved <= YPositionMinAndMax.Minimum || _yPositionMoved >= YPositionMinAndMax.Maximum)
                {
                    YMoveForwardFirst = !YMoveForwardFirst;
                }

                yMove = YMoveForwardFirst ? _yMoveSpeed : -1 * _yMoveSpeed;
                yMove = Mathf.Clamp(_yPositionMoved + yMove, YPositionMinAndMax.Minimum, YPositionMinAndMax.Maximum) - _yPositionMoved;

                _yPositionMoved += yMove;
            }

            if (MoveOnzAxisActive)
            {
                _zMoveSpeed = ((ZPositionMinAndMax.Maximum - ZPositionMinAndMax.Minimum) / ZMovementSpeed) * Time.deltaTime;

                if (_zPositionMoved <= ZPositionMinAndMax.Minimum || _zPositionMoved >= ZPositionMinAndMax.Maximum)
                {
                    ZMoveForwardFirst = !ZMoveForwardFirst;
                }

                zMove = ZMoveForwardFirst ? _zMoveSpeed : -1 * _zMoveSpeed;
                zMove = Mathf.Clamp(_zPositionMoved + zMove, ZPositionMinAndMax.Minimum, ZPositionMinAndMax.Maximum) - _zPositionMoved;

                _zPositionMoved += zMove;
            }

            gameObject.transform.Translate(xMove, yMove, zMove);
        }
    }
}
