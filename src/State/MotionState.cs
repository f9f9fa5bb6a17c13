/*
 * Holds a BoomBot running state for its object. Awake seeds it from the inspector's InitialState,
 * UpdateMotionState replaces it, and GetMotionState reads it. Any read before Awake returns the
 * enum's default value.
 */
using Base;
using UnityEngine;

namespace State
{
    public class MotionState : MonoBehaviour
    {
        public Enums.BoomBotRunningStateEnum InitialState;

        private Enums.BoomBotRunningStateEnum _motionState;
        public Enums.BoomBotRunningStateEnum GetMotionState
        {
            get
            {
                return _motionState;
            }
        }

        public void UpdateMotionState(Enums.BoomBotRunningStateEnum newMotionState)
        {
            _motionState = newMotionState;
        }

        void Awake()
        {
            _motionState = InitialState;
        }
    }
}
