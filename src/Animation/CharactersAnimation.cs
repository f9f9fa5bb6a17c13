/*
 * Plays a character's Animator clips from its MotionState each frame: running plays the run clip,
 * idle plays the Idle state, and jumping starts nothing here, so jump clips begin only through
 * PlayJumpAnimation. Start caches what the other methods use, so it must run first.
 */
using System.Collections.Generic;
using System.Linq;
using Base;
using Enums;
using State;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Animation
{
    public class CharactersAnimation : MonoBehaviour
    {
        private Animator _animator;

        private List<string> _jumpListNames;

        private int _maxValue;

        private string _runAnimationName;

        private MotionState _motionState;

        private string _lastPlayedAnimation;

        void Start()
        {
            _animator = GetComponent<Animator>();

            _motionState = GetComponent<MotionState>();

            // Any clip whose name contains the jump string anywhere counts as a jump variant. The
            // run clip is the first name containing Run, or null when none does.
            _jumpListNames = _animator.runtimeAnimatorController.animationClips
                .Where(x => x.name.Contains(StringLiterals.JumpAnimationStr)).Select(x => x.name).ToList();

            _runAnimationName = _animator.runtimeAnimatorController.animationClips
                .Where(x => x.name.Contains("Run")).Select(x => x.name).FirstOrDefault();
        }


        public void Update()
        {
            switch (_motionState.GetMotionState)
            {
                case BoomBotRunningStateEnum.Jumping:

                    break;
                case BoomBotRunningStateEnum.Running:
                    PlayRunAnimation();
                    break;
                case BoomBotRunningStateEnum.Idle:

                    PlayIdleAnimation();
                    break;
            }
        }

        private void PlayRunAnimation()
        {
            if (_runAnimationName == null)
            {
                return;
            }

            _lastPlayedAnimation = _runAnimationName;
            _animator.Play(_runAnimationName, 0);
        }

        private void PlayIdleAnimation()
        {
            var currentState = _animator.GetCurrentAnimatorStateInfo(0);

            // Play is issued only when layer 0 isn't already in a state tagged Idle, so idle isn't
            // restarted every frame.
            if (currentState.IsTag("Idle"))
            {
                return;
            }
            _animator.Play("Idle");
            _lastPlayedAnimation = "Idle";
        }

        public void PlayJumpAnimation()
        {
            var currentState = _animator.GetCurrentAnimatorStateInfo(0);

            // Returns when the clip this script last played is still the current state, unless
            // that clip is the run clip. So running can be cut by a jump, but a jump or idle that
            // is still playing is left alone.
            if (currentState.IsName(_lastPlayedAnimation) && _lastPlayedAnimation != _runAnimationName)
            {
                return;
            }

            // Integer Random.Range excludes its maximum, so with three jump clips the index is 0,
            // 1 or 2.
            var name = _jumpListNames[Random.Range(0, _jumpListNames.Count)];
            _lastPlayedAnimation = name;
            _animator.Play(name);
        }
    }
}
