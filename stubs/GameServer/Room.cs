// Stand-in game server: a game room's round clock, the bets it holds and the results it draws.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    class Room
    {
        // betting stops this many seconds before the draw; the clients close their own betting at 5
        public const int StopBettingSecs = 7;
        // the normal terminals' bets are confirmed at this second, after the clients' own close at 5
        public const int BetConfirmSecs = 4;
        public readonly List<Action> BetReplies = new List<Action>();
        static long lastGameId = 100000;

        public readonly string Name;
        public readonly int Timer;
        public readonly Game Game;
        public readonly List<Session> Players = new List<Session>();
        public readonly List<Ticket> Tickets = new List<Ticket>();   // the current round's
        public readonly List<(string lucky, string time)> History = new List<(string, string)>();
        public long GameId, LastGameId;
        public int SpinNo, Sec, Round;
        public DateTime DrawTime;
        public string LastLucky = string.Empty;
        // a two-round game's house card: suit digit then card number, e.g. "312"
        public string HouseCard;

        public Room(string name, int timer)
        {
            Name = name;
            Timer = timer;
            Game = Game.Table[name];
            NewRound();
        }

        public int Length => Math.Max(Program.RoundSecs * Timer / 2, StopBettingSecs + 1);

        void NewRound()
        {
            LastGameId = GameId;
            GameId = ++lastGameId;
            SpinNo++;
            Sec = Length;
            Round = 1;
            if (Game.TwoRounds) HouseCard = Program.Rng.Next(4) + "" + (Program.Rng.Next(13) + 1);
            DrawTime = DateTime.Now.AddSeconds(Length);
            Tickets.Clear();
        }

        public string NextSpin => DrawTime.ToString("HH:mm:ss");

        public void Tick()
        {
            Sec--;
            if (Game.TwoRounds && Sec == Length / 2)
            {
                Round = 2;
                // round one closes (sec 0: its cards are dealt), then round two opens for the seconds left
                foreach (var p in Players)
                {
                    p.Reply("R_2", RoundTwo(p, 0));
                    p.Reply("R_2", RoundTwo(p, Sec));
                }
            }
            if (Sec == StopBettingSecs)
            {
                foreach (var p in Players) p.Reply("stop_betting", new SFSObject());
            }
            if (Sec == BetConfirmSecs)
            {
                BetReplies.ForEach(r => r());
                BetReplies.Clear();
            }
            // the result at 0, the next round a second later: the clients spin once their own countdowns reach 0
            if (Sec == 0) Draw();
            if (Sec < 0)
            {
                NewRound();
                foreach (var p in Players) p.Reply("reset", Reset());
            }
        }

        SFSObject RoundTwo(Session p, int sec)
        {
            var bets = new SFSArray();
            // one entry a seat (the client keys them by seat)
            foreach (var b in Tickets.Where(t => t.Account == p.Account && !t.Cancelled).SelectMany(t => t.Bets).GroupBy(b => string.Join(",", b.Seats)))
            {
                var o = new SFSObject();
                o.PutText("seat", b.Key);
                o.PutLong("chip", b.Sum(x => x.Amount));
                bets.AddSFSObject(o);
            }
            var d = new SFSObject();
            d.PutSFSArray("bet", bets);
            d.PutInt("sec", sec);
            return d;
        }

        /// <summary>
        /// Draws the result, settles every ticket of the round (a normal terminal's wins and an
        /// auto-claiming printer's are paid at once) and tells each player.
        /// </summary>
        void Draw()
        {
            string lucky = Game.Draw(Program.Rng);
            var winners = new HashSet<string>(Game.Winners(lucky));
            LastLucky = lucky;
            History.Insert(0, (lucky, DateTime.Now.ToString("HH:mm:ss")));
            foreach (var t in Tickets.Where(t => !t.Cancelled))
            {
                foreach (var b in t.Bets)
                    b.Won = b.Seats.Where(winners.Contains).Sum(s => (float)b.Amount * Game.Pay(s) / b.Seats.Length);
                t.Lucky = lucky;
                t.Drawn = true;
                if (!t.Printed || t.Account.AutoClaim)
                {
                    t.Account.Balance += t.Win;
                    t.Claimed = true;
                }
                t.EndChips = t.Account.Balance;
            }
            foreach (var p in Players) p.Reply("lucky", Lucky(p, lucky));
            // a printer whose tickets won and wait to be claimed is offered to take them
            foreach (var p in Players.Where(p => Tickets.Any(t => t.Account == p.Account && t.Printed && !t.Claimed && !t.Cancelled && t.Win > 0)))
                p.Reply("not_claimed", new SFSObject());
        }

        SFSObject Lucky(Session p, string lucky)
        {
            var mine = Tickets.Where(t => t.Account == p.Account && !t.Cancelled).ToList();
            var d = new SFSObject();
            d.PutInt("psv", 1);
            d.PutBool("psa", false);
            d.PutText("tc", lucky);
            float win = mine.Sum(t => t.Win);
            if (win > 0)
            {
                d.PutFloat("win", win);
                var won = mine.SelectMany(t => t.Bets).Where(b => b.Won > 0).ToList();
                float Won(string category) => won.Where(b => Game.Category(b.Seats[0]) == category).Sum(b => b.Won);
                d.PutFloat("single_bet_won", Won("single"));
                d.PutFloat("double_bet_won", Won("double"));
                d.PutFloat("triple_bet_won", Won("triple"));
                if (Game.AndharBahar)
                {
                    d.PutFloat("andhar_bet_won", Won("andhar"));
                    d.PutFloat("bahar_bet_won", Won("bahar"));
                }
                d.PutFloat("balance", p.Account.Balance);
            }
            d.PutInt("gid", (int)GameId);
            d.PutSFSArray("lucky_nos", HistoryArray());
            d.PutFloat("bet", mine.Sum(t => t.Played));
            return d;
        }

        public SFSArray HistoryArray()
        {
            var a = new SFSArray();
            foreach (var h in History.Take(10))
            {
                var o = new SFSObject();
                o.PutText("lucky_no", h.lucky);
                o.PutInt("bonus", 1);
                o.PutText("time", h.time);
                a.AddSFSObject(o);
            }
            return a;
        }

        void Limits(SFSObject d)
        {
            d.PutText("rules", Game.Name);
            d.PutFloat("single_bet_limit", 10000);
            d.PutFloat("double_bet_limit", 10000);
            d.PutFloat("triple_bet_limit", 10000);
        }

        SFSObject Reset()
        {
            var d = new SFSObject();
            Limits(d);
            d.PutInt("spin_no", SpinNo);
            d.PutInt("sec", Sec);
            d.PutLong("game_id", GameId);
            d.PutText("next_spin", NextSpin);
            d.PutText("lucky_no", Game.TwoRounds ? HouseCard : LastLucky);
            return d;
        }

        public SFSObject Init(Session p)
        {
            var mine = Tickets.Where(t => t.Account == p.Account && !t.Cancelled).ToList();
            var d = new SFSObject();
            d.PutInt("id", p.Id);
            d.PutBool("psa", false);
            d.PutFloat("balance", p.Account.Balance);
            d.PutInt("inPlay", mine.Sum(t => t.Played));
            d.PutInt("spin_no", SpinNo);
            d.PutInt("sec", Sec);
            d.PutInt("game_time", Length);
            d.PutSFSArray("result", HistoryArray());
            Limits(d);
            d.PutBool("power_spin_mode", false);
            d.PutInt("power_spin_value", 1);
            var prizes = new SFSArray();
            foreach (var kv in Game.Prizes)
            {
                var o = new SFSObject();
                o.PutInt("prize", kv.Value);
                o.PutInt("section", kv.Key);
                prizes.AddSFSObject(o);
            }
            d.PutSFSArray("prize_chips", prizes);
            d.PutBool("started", Sec < Length);
            float unclaimed = Lobby.History.Where(t => t.Account == p.Account && t.Room == this && !t.Claimed && !t.Cancelled).Sum(t => t.Win);
            d.PutBool("claimed", unclaimed == 0);
            d.PutFloat("un_claimed_chips", unclaimed);
            if (mine.Count > 0)
            {
                var bets = new SFSArray();
                foreach (var b in mine.SelectMany(t => t.Bets))
                {
                    var o = new SFSObject();
                    o.PutText("grp_id", b.Group);
                    o.PutText("seats", string.Join(",", b.Seats));
                    o.PutInt("chips", b.Amount);
                    bets.AddSFSObject(o);
                }
                d.PutSFSArray("bets", bets);
            }
            d.PutLong("game_id", GameId);
            d.PutLong("last_game_id", LastGameId);
            d.PutText("next_spin", NextSpin);
            d.PutBool("auto_claim", p.Account.AutoClaim);
            d.PutText("lucky_no", Game.TwoRounds ? HouseCard : LastLucky);
            d.PutInt("round", Round);
            return d;
        }
    }
}
