/*
 * When this object's particles hit something, each collision event is checked for an
 * ExtinguishableFire on the struck collider, and every one found is put out. Start caches the
 * ParticleSystem that OnParticleCollision queries.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollision : MonoBehaviour
{
    private ParticleSystem m_ParticleSystem;
    /// <summary>
    /// Reused buffer that GetCollisionEvents refills on every collision callback.
    /// </summary>
    private List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

    private void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    private void OnParticleCollision(GameObject other)
    {
        var collisionCount = m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);
        for (var i = 0; i < collisionCount; i++)
        {
            var fire = m_CollisionEvents[i].colliderComponent.GetComponent<ExtinguishableFire>();
            if (fire != null)
            {
                fire.Extinguish();
            }
        }
    }
}
