/*
 * Shapes the jump arc by adding extra gravity every frame. The pull is stronger while falling, and
 * milder while still rising once jump input is released, so a short press gives a lower jump.
 */
using UnityEngine;

namespace Motion.Player_Motion
{
    /// <summary>
    /// Controlling how player jumps.
    /// </summary>
    public class PlayerJumpMechanic : MonoBehaviour
    {
        public float FallMultiplier = 5f;
        public float LowJumpMultiplier = 2f;

        Rigidbody _rb;

        void Awake()
        {
            _rb = GetComponent<Rigidbody>();
        }

        void Update()
        {
            if (_rb.velocity.y < 0)
            {
                // With gravity pointing down, FallMultiplier 5 adds four extra gravities on top of
                // normal gravity, so the fall pull is five times as strong.
                _rb.velocity += Vector3.up * Physics.gravity.y * (FallMultiplier - 1) * Time.deltaTime;
            }
            else if ((_rb.velocity.y > 0) && (!DetectJump()))
            {
                // Applies only while rising without held input; LowJumpMultiplier 2 doubles the
                // effective gravity.
                _rb.velocity += Vector3.up * Physics.gravity.y * (LowJumpMultiplier - 1) * Time.deltaTime;
            }
        }

        /// <summary>
        /// Detect if player requests a jump (via different input methods)
        /// </summary>
        /// <returns>(bool) true if requested a jump</returns>
        private bool DetectJump()
        {
            // Any tap on the first touch counts as jump input; otherwise the held jump button
            // decides.
            if (Input.touchSupported && Input.touchCount > 0)
            {
                Touch touch0 = Input.GetTouch(0);
                if (touch0.tapCount > 0)
                {
                    return true;
                }
            }
            return Input.GetButton(Base.StringLiterals.JumpStr);
        }
    }
}
