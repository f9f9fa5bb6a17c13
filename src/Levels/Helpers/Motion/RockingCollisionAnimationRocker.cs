/*
 * When an object tagged as the player collides with this one, it plays a randomly chosen clip from
 * this object's Animator controller, by the clip's name. Without an Animator or any clips,
 * collisions do nothing.
 */
using Base;
using UnityEngine;

namespace Levels.Helpers.Motion
{
    public class RockingCollisionAnimationRocker : MonoBehaviour
    {
        private Animator _animator;
        private int _animationsCount;

        private void Start()
        {
            _animator = gameObject.GetComponent<Animator>();
            if (_animator != null)
            {
                // The count is cached once at Start, so clips are not recounted on each collision.
                _animationsCount = _animator.runtimeAnimatorController.animationClips.Length;
            }
        }

        private void OnCollisionEnter(Collision col)
        {
            if (!col.gameObject.CompareTag(StringLiterals.PlayerTagStr))
            {
                return;
            }

            if (_animator != null && _animationsCount > 0)
            {
                _animator.Play(_animator.runtimeAnimatorController.animationClips[UnityEngine.Random.Range(0, _animationsCount)].name);
            }

        }
    }
}
