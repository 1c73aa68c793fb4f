/*
 * Names a round's outcome; WIN is its one value.
 */
namespace GameUtil
{
    public enum GameResult
    {
        WIN
    }
}
