// Stand-in for the fire asset: Extinguish puts the fire out by deactivating its flames.
using UnityEngine;

public class ExtinguishableFire : MonoBehaviour
{
    public GameObject fireParticles;
    public bool m_isFireAlive = true;

    public void Extinguish()
    {
        if (!m_isFireAlive) return;
        m_isFireAlive = false;
        if (fireParticles != null) fireParticles.SetActive(false);
    }
}
