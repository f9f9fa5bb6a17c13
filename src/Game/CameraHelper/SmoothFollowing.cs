/*
 * Moves the camera toward the player in eased steps whenever the player leaves a fixed region of
 * the screen. LateUpdate finds the target by the player tag and checks its viewport position.
 * Transition, run as a coroutine, does the moving, and the _transition handle stops a second step
 * from starting while one is running.
 */
using System.Collections;
using Base;
using UnityEngine;

namespace Game.CameraHelper
{
    /// <summary>
    /// Script that follows player from a distance
    /// </summary>
    public class SmoothFollowing : MonoBehaviour
    {
        [SerializeField]
        public Transform OptionalTarget;
        [SerializeField]
        public float Distance = 30.0f;
        [SerializeField]
        public float Height = 45.0f;
        [SerializeField]
        float _heightDamping;
        public float xOffset = 0f;
        public float TransitionDuration = 2.5f;
        Camera _mainCam;
        Coroutine _transition;

        void Start()
        {
            _mainCam = GetComponent<Camera>();
        }

        void LateUpdate()
        {
            // Without an assigned target, the player is looked up by tag every frame until one
            // exists.
            if (!OptionalTarget)
            {
                if (GameObject.FindGameObjectWithTag(StringLiterals.PlayerTagStr) == null)
                {
                    return;
                }

                OptionalTarget = GameObject.FindGameObjectWithTag(StringLiterals.PlayerTagStr).transform;
            }

            if (!OptionalTarget.gameObject.activeSelf)
            {
                return;
            }

            var viewPoint = _mainCam.WorldToViewportPoint(OptionalTarget.position);

            // Viewport coordinates run from 0 to 1. The player is kept left of x 0.33 and between
            // y 0.3 and 0.55, and a step starts when it is outside that box.
            if ((viewPoint.x >= 0.33 || viewPoint.y <= 0.3f || viewPoint.y >= 0.55f) && _transition == null)
            {

                _transition = StartCoroutine(Transition());
            }
        }

        IEnumerator Transition()
        {
        
            float t = 0.0f;
            Vector3 startingPos = transform.position;
            float wantedHeight = OptionalTarget.position.y + Height;
            float currentHeight = transform.position.y;

            // t grows by deltaTime times timeScale over TransitionDuration and stops at 0.5. With
            // timeScale 1 and a duration of 2.5, a step lasts about 1.25 seconds and ends halfway
            // between the starting position and the goal, so a large gap is closed over several
            // steps.
            while (t < 0.5f)
            {
                t += Time.deltaTime * (Time.timeScale / TransitionDuration);
                // Height eases toward the target's height plus Height by _heightDamping times
                // deltaTime each frame; the goal sits Distance behind the target on z and xOffset
                // along x.
                currentHeight = Mathf.Lerp(currentHeight, wantedHeight, _heightDamping * Time.deltaTime);
                var target = OptionalTarget.position;
                target -= Vector3.forward * Distance;
                target = new Vector3(target.x + xOffset, currentHeight, target.z);
                transform.position = Vector3.Lerp(startingPos, target, t);
                yield return 0;
            }
            _transition = null;
        }
    }
}
