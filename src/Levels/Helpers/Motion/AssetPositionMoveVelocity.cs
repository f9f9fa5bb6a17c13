/*
 * Drives a Rigidbody's velocity along each enabled axis until the object has drifted a set
 * distance from where it stood at Start. A delay counted from its own first Update holds motion
 * back. Each frame the whole velocity vector is overwritten, so an inactive or finished axis is
 * held at zero.
 */
using Base;
using UnityEngine;

namespace Levels.Helpers.Motion
{
    public class AssetPositionMoveVelocity : MonoBehaviour
    {
        public float DelayTimer;
        private float _delayedTime;

        public bool MoveOnXAxisActive; //To ensure we don't have infinite movement on start, set these all to inactive and set them in a script before running
        public float XPositionMaxMove;
        public bool NegativeXDirection;
        public float XMovementSpeed;
        private float _xPositionMoved;
        private float _startingXPosition;

        public bool MoveOnYAxisActive;
        public float YPositionMaxMove;
        public bool NegativeYDirection;
        public float YMovementSpeed;
        private float _yPositionMoved;
        private float _startingYPosition;

        public bool MoveOnZAxisActive;
        public float ZPositionMaxMove;
        public bool NegativeZDirection;
        public float ZMovementSpeed;
        private float _zPositionMoved;
        private float _startingZPosition;

        void Start()
        {
            _startingXPosition = gameObject.transform.position.x;
            _startingYPosition = gameObject.transform.position.y;
            _startingZPosition = gameObject.transform.position.z;
        }

        void Update()
        {
            // Displacement is measured from the real position, so pushes from collisions count
            // toward the limit too.
            _xPositionMoved = gameObject.transform.position.x - _startingXPosition;
            _yPositionMoved = gameObject.transform.position.y - _startingYPosition;
            _zPositionMoved = gameObject.transform.position.z - _startingZPosition;

            if (DelayTimer - _delayedTime > 0)
            {
                _delayedTime += Time.deltaTime;
                return;
            }

            // The limit uses the absolute offset, so it stops in either direction; e.g. max 3,
            // speed 2 and negative set give -2 per second until x is 3 below its start, about 1.5
            // s.
            var xMove = Mathf.Abs(_xPositionMoved) >= XPositionMaxMove || !MoveOnXAxisActive ? 0.0f : XMovementSpeed * (NegativeXDirection ? -1 : 1);
            var yMove = Mathf.Abs(_yPositionMoved) >= YPositionMaxMove || !MoveOnYAxisActive ? 0.0f : YMovementSpeed * (NegativeYDirection ? -1 : 1);
            var zMove = Mathf.Abs(_zPositionMoved) >= ZPositionMaxMove || !MoveOnZAxisActive ? 0.0f : ZMovementSpeed * (NegativeZDirection ? -1 : 1);

            gameObject.GetComponent<Rigidbody>().velocity = new Vector3(xMove, yMove, zMove);
        }
    }
}
