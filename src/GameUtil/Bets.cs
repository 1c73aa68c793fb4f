namespace GameUtil
{
    /// <summary>
    /// A stake on one seat of a ticket.
    /// </summary>
    public class Bets
    {
        public string seatNo;
        public int chips;

        public Bets(string seatNo, int chips, double prize)
        {
            this.seatNo = seatNo;
            this.chips = chips;
        }
    }
}
