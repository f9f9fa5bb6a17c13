/*
 * Makes the Light on this object blink. After an initial Delay it toggles the light, then waits
 * OnFor while the light is on or OffFor while it is off before toggling again.
 */
using System.Collections;
using UnityEngine;

namespace Game.Helpers
{
    public class FlickeringLight : MonoBehaviour
    {
        Light _light;
        public float Delay;
        public float OnFor;
        public float OffFor;
        bool _keepGoing = true;
        bool _delayPassed;

        void Start()
        {
            _light = GetComponent<Light>();
            StartCoroutine(Flashing());
        }

        IEnumerator Flashing()
        {
            while (_keepGoing)
            {
                // The delay is waited once only; _delayPassed is set before yielding so later
                // loops skip it.
                if (!_delayPassed)
                {
                    _delayPassed = true;
                    yield return new WaitForSeconds(Delay);
                }

                _light.enabled = !_light.enabled;
                yield return new WaitForSeconds(_light.enabled ? OnFor : OffFor);
            }
        }
    }
}
