namespace GameUtil
{
    /// <summary>
    /// A stake on one seat of a group (row, column, colour...) of a ticket.
    /// </summary>
    public class GroupBets
    {
        public string groupNo;
        public string seatNo;
        public int chips;

        public GroupBets(string groupNo, string seatNo, int chips, double prize)
        {
            this.groupNo = groupNo;
            this.seatNo = seatNo;
            this.chips = chips;
        }
    }
}
