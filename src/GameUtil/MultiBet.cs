using System.Collections.Generic;

namespace GameUtil
{
    /// <summary>
    /// A saved ticket, kept until it is cancelled; the games find it by its ticket id.
    /// </summary>
    public class MultiBet
    {
        public string ticketID;

        public MultiBet(string gameID, string ticketID, Dictionary<string, int> bets, string luckyNo)
        {
            this.ticketID = ticketID;
        }
    }
}
