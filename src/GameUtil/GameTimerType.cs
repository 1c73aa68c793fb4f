/*
 * Names the kinds of game timer: a plain timer or a spin.
 */
namespace GameUtil
{
    public enum GameTimerType
    {
        TIMER,
        SPIN
    }
}
