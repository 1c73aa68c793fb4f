namespace GameUtil
{
    /// <summary>
    /// One past result of a room, as the server lists them in init and lucky.
    /// </summary>
    public class SpinHistory
    {
        public string luckyNo;
        public int bonusSpin;
        public string drawTime;
        // read by the Andar Bahar score cards; the server's history names no side, so it stays false
        public bool isBahar;

        public SpinHistory(string luckyNo, int bonusSpin, string drawTime)
        {
            this.luckyNo = luckyNo;
            this.bonusSpin = bonusSpin;
            this.drawTime = drawTime;
        }
    }
}
