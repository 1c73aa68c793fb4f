/*
 * Each value names one sound that a game's PlayMusic call can request.
 */
namespace GameUtil
{
    // the sounds the games' audio managers play
    public enum Music
    {
        /// <summary>
        /// CHIPS plays on a chip click, BUTTON on a seat click, and UNDO on a right-click undo.
        /// </summary>
        CHIPS,
        BUTTON,
        UNDO,
        BET,
        WIN,
        NO_WIN,
        PLACE_BETS,
        NO_MORE_BET,
        NO_MORE_BET_2,
        FINAL_CHANCE,
        SEC30,
        PLAY_PLEASE,
        COIN_ANIMATION,
        WHEEL_SPIN,
        WHEEL_STOP,
        AFTER_SPIN,
        RED,
        GREEN,
        BLACK,
        ODD,
        EVEN,
        INFO
    }
}
