/*
 * Destroys its object once its renderer is no longer visible to any camera.
 */
using UnityEngine;

namespace Game.Helpers
{
    public class BackgroundObjectDestroyer : MonoBehaviour
    {
        void OnBecameInvisible()
        {
            Destroy(gameObject);
        }
    }
}
