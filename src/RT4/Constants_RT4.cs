namespace RT4
{
    /// <summary>
    /// Player-facing status texts: RT3's, plus the two this game alone shows.
    /// </summary>
    public class Constants_RT4 : RT3.Constants_RT3
    {
        public static string CONG_YOU_WIN = "Congratulations You Win";
        public static string GAME_OVER_PREV_BET = "Game Over Place Your Bet";
    }
}
