/*
 * Runner states: stationary, running, jumping, dead or won, with Stationary as the zero default.
 */
namespace Enums
{
    public enum BoomBotRunningStateEnum
    {
        Stationary,
        Running,
        Jumping,
        Dead,
        Won
    }
}
