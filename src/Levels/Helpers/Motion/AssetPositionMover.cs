/*
 * Translates the object by a fixed speed per second on each enabled axis until a distance budget
 * is spent, then switches that axis off. Nothing moves until the game clock passes DelayTimer,
 * which is absolute time since the game started, not since this component appeared. Distance is
 * tallied from the requested steps rather than the actual position, and Translate works in the
 * object's local space.
 */
using UnityEngine;

namespace Levels.Helpers.Motion
{
    /// <summary>
    /// This class is added to a GameObject in the inspector to extend its functionality, here it is allowing an asset to move on the xyz axis with speed and postion constraints
    /// </summary>
    public class AssetPositionMover : MonoBehaviour
    {
        public float DelayTimer;

        public bool MoveOnXAxisActive;
        public float XPositionMaxMove;
        public bool NegativeXDirection;
        public float XMovementSpeed;
        private float _xMoveSpeed;
        private float _xPositionMoved;

        public bool MoveOnYAxisActive;
        public float YPositionMaxMove;
        public bool NegativeYDirection;
        public float YMovementSpeed;
        private float _yMoveSpeed;
        private float _yPositionMoved;

        public bool MoveOnZAxisActive;
        public float ZPositionMaxMove;
        public bool NegativeZDirection;
        public float ZMovementSpeed;
        private float _zMoveSpeed;
        private float _zPositionMoved;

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
                // The step is speed times frame time, and the tally always adds it unsigned; the
                // direction flag only flips the sign of the applied move.
                _xMoveSpeed = (XMovementSpeed * Time.deltaTime);
                _xPositionMoved += _xMoveSpeed;
                xMove = NegativeXDirection ? -1 * _xMoveSpeed : _xMoveSpeed;

                // The step that reaches the limit is discarded, so the object stops short: with
                // speed 2 and max 4, steps are summed until the tally reaches 4, and only the
                // earlier steps, under 4 in total, are applied.
                if (_xPositionMoved >= XPositionMaxMove)
                {
                    MoveOnXAxisActive = false;
                    _xMoveSpeed = 0f;
                    xMove = 0f;
                }
            }

            if (MoveOnYAxisActive)
            {
                _yMoveSpeed = (YMovementSpeed * Time.deltaTime);
                _yPositionMoved += _yMoveSpeed;
                yMove = NegativeYDirection ? -1 * _yMoveSpeed : _yMoveSpeed;

                if (_yPositionMoved >= YPositionMaxMove)
                {
                    MoveOnYAxisActive = false;
                    _yMoveSpeed = 0f;
                    yMove = 0f;
                }
            }

            if (MoveOnZAxisActive)
            {
                _zMoveSpeed = (ZMovementSpeed * Time.deltaTime);
                _zPositionMoved += _zMoveSpeed;
                zMove = NegativeZDirection ? -1 * _zMoveSpeed : _zMoveSpeed;

                if (_zPositionMoved >= ZPositionMaxMove)
                {
                    MoveOnZAxisActive = false;
                    zMove = 0f;
                }
            }

            gameObject.transform.Translate(xMove, yMove, zMove);
        }
    }
}
