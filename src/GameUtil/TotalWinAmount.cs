namespace GameUtil
{
    /// <summary>
    /// Winnings of a round split by kind of bet; a kind the server leaves out stays 0.
    /// </summary>
    public class TotalWinAmount
    {
        public float singleWin;
        public float doubleWin;
        public float tripleWin;
        public float andarWin;
        public float baharWin;
    }
}
