namespace GameUtil
{
    /// <summary>
    /// The next round as the server's reset announces it. A game busy showing a result keeps it and
    /// sets hasData until it can start that round.
    /// </summary>
    public class ResetData
    {
        public string gameID;
        public int gameTime;
        public string nextSpin;
        public string cardData;
        public bool hasData;

        public ResetData(string spinNo, int sec, string gameID, string nextSpin, string luckyNo)
        {
            gameTime = sec;
            this.gameID = gameID;
            this.nextSpin = nextSpin;
            cardData = luckyNo;
        }
    }
}
