// Stand-in game server: the bets one player placed in one round, a printed ticket or a normal terminal's bet.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    class BetItem
    {
        public string Group;
        public string[] Seats;
        public int Amount;
        public float Won;
    }

    class Ticket
    {
        static long lastId = 500000;
        public readonly long Id = ++lastId;
        public Account Account;
        public Room Room;
        public long GameId;
        public bool Printed;
        public readonly List<BetItem> Bets = new List<BetItem>();
        public DateTime Time = DateTime.Now;
        public DateTime DrawTime;
        public float StartChips, EndChips;
        public string Lucky = string.Empty;
        public bool Drawn, Claimed, Cancelled;

        public int Played => Bets.Sum(b => b.Amount);
        public float Win => Bets.Sum(b => b.Won);
    }
}
