/*
 * On entering the state machine, sets the IdleInt parameter to a random integer from 0 to 11.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Animation
{
    public class IdleAnimationController : StateMachineBehaviour
    {
        override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
            animator.SetInteger("IdleInt", Random.Range(0, 12));
        }
    }

}
