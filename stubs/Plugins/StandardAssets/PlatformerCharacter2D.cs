// Stand-in for the standard assets' 2D platformer character: Move sets its Rigidbody's horizontal
// velocity from the axis (slower when crouching) and an upward one on a jump while grounded.
using UnityEngine;

namespace UnityStandardAssets._2D
{
    public class PlatformerCharacter2D : MonoBehaviour
    {
        public float m_MaxSpeed = 10f;
        public float m_JumpVelocity = 8f;
        [Range(0, 1)] public float m_CrouchSpeed = .36f;
        private Rigidbody m_Rigidbody;

        private void Awake()
        {
            m_Rigidbody = GetComponent<Rigidbody>();
        }

        // Grounded when a solid collider lies just below the character.
        private bool Grounded()
        {
            foreach (var hit in Physics.RaycastAll(new Ray(transform.position, Vector3.down), 0.6f))
                if (!hit.collider.isTrigger && hit.collider.attachedRigidbody != m_Rigidbody) return true;
            return false;
        }

        public void Move(float move, bool crouch, bool jump)
        {
            var speed = (crouch ? move * m_CrouchSpeed : move) * m_MaxSpeed;
            var velocity = m_Rigidbody.velocity;
            velocity.x = speed;
            if (jump && Grounded()) velocity.y = m_JumpVelocity;
            m_Rigidbody.velocity = velocity;
        }
    }
}
