/*
 * Pulses a Text object's transform scale in a coroutine started from Awake. It grows to
 * GrowthBound, then shrinks to ShrinkBound, and repeats while _keepGoing stays true.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Animation
{
    public class GrowAndShrinkTextAnimation : MonoBehaviour
    {
        public float ApproachSpeed = .02f;
        public float GrowthBound = 2.0f;
        public float ShrinkBound = .5f;

        private Text _text;

        private float _currentRatio = 1f;

        private float _originalFontSize;

        private Coroutine _routine;

        private bool _keepGoing = true;
        
        private bool _closeEnough = false;

        private void Awake()
        {
            _text = gameObject.GetComponent<Text>();
            _routine = StartCoroutine(Pulse());
        }

        System.Collections.IEnumerator Pulse()
        {
            while (_keepGoing)
            {
                // MoveTowards steps by ApproachSpeed per frame whatever the frame time, and it
                // lands exactly on the target, which ends the != loop. From 1 to 2 at 0.02 takes
                // 50 frames, then 2 to 0.5 takes 75.
                while (_currentRatio != GrowthBound)
                {
                    _currentRatio = Mathf.MoveTowards(_currentRatio, GrowthBound, ApproachSpeed);
                    _text.transform.localScale = Vector3.one * _currentRatio;
                    yield return new WaitForEndOfFrame();
                }

                while (_currentRatio != ShrinkBound)
                {
                    _currentRatio = Mathf.MoveTowards(_currentRatio, ShrinkBound, ApproachSpeed);
                    _text.transform.localScale = Vector3.one * _currentRatio;
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }
}
