/*
 * Picks how a countdown is written: seconds only, or minutes and seconds.
 */
namespace GameUtil
{
    public enum TimeFormat
    {
        SEC,
        MIN_SEC
    }
}
