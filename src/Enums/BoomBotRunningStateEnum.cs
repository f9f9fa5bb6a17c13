/*
 * Runner states: stationary, running, jumping, dead or won, with Stationary as the zero default.
 * Initialise (the state before any is read) and Idle come last, so saved values keep their numbers.
 */
namespace Enums
{
    public enum BoomBotRunningStateEnum
    {
        Stationary,
        Running,
        Jumping,
        Dead,
        Won,
        Initialise,
        Idle
    }
}
