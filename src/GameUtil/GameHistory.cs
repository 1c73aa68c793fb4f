using System.Collections.Generic;

namespace GameUtil
{
    /// <summary>
    /// One ticket (printer terminals) or one played round (normal terminals) of the player, as the
    /// history lists, the info panel and the printed tickets show it.
    /// </summary>
    public class GameHistory
    {
        public string gameId;
        public double playedChips;
        public double winChips;
        public double startChip;
        public double endChip;
        public bool claimed;
        public bool cancelled;
        public int ticketId;
        public string luckyNo;
        public int bonusSpinVal;
        public bool hasBonus;
        public string DrawTime = string.Empty;
        public string ticketTime = string.Empty;
        public List<Bets> singleBets = new List<Bets>();
        public List<Bets> doubleBets = new List<Bets>();
        public List<Bets> tripleBets = new List<Bets>();
        public List<GroupBets> groupBets = new List<GroupBets>();

        // shown by the summary rows; nothing in the client fills them in
        public string deviceType;
        public int timerType;
        public string gameName;

        public GameHistory(string gameId, double playedChips, double winChips, bool claimed, int ticketId, List<Bets> singleBets, List<Bets> doubleBets, List<Bets> tripleBets,
            string luckyNo, int bonusSpinVal, string drawTime, string ticketTime, bool cancelled, double commPoints, List<GroupBets> groupBets, bool hasBonus, double startChip, double endChip)
        {
            this.gameId = gameId;
            this.playedChips = playedChips;
            this.winChips = winChips;
            this.claimed = claimed;
            this.ticketId = ticketId;
            this.singleBets = singleBets;
            this.doubleBets = doubleBets;
            this.tripleBets = tripleBets;
            this.luckyNo = luckyNo;
            this.bonusSpinVal = bonusSpinVal;
            DrawTime = drawTime;
            this.ticketTime = ticketTime;
            this.cancelled = cancelled;
            this.groupBets = groupBets;
            this.hasBonus = hasBonus;
            this.startChip = startChip;
            this.endChip = endChip;
        }

        // a round played on a normal terminal: no ticket
        public GameHistory(string gameId, float bet, float win, string luckyNo)
        {
            this.gameId = gameId;
            playedChips = bet;
            winChips = win;
            this.luckyNo = luckyNo;
        }
    }
}
