// Stand-in game server: what each room draws, in the format that room's game client parses, and what its seats pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// A game draws a lucky string, names the seats it makes win, and pays a winning seat
    /// Pay(seat) times the stake. A bet on a group of n seats wins Pay/n of its stake per
    /// winning seat. Category sorts a win into the lucky reply's single/double/triple (or
    /// andhar/bahar) totals.
    /// </summary>
    class Game
    {
        public string Name;
        public Func<Random, string> Draw;
        public Func<string, IEnumerable<string>> Winners = lucky => new[] { lucky };
        public Func<string, int> Pay;
        public Func<string, string> Category = seat => seat.Length == 1 ? "single" : seat.Length == 2 ? "double" : "triple";
        public bool AndharBahar;
        public bool TwoRounds;
        // prize per section (seat-name length), sent in init as prize_chips
        public Dictionary<int, int> Prizes;

        // one of a fixed list of seat names, each paying the same
        static Game Pick(string name, string[] seats, int pay) => new Game
        {
            Name = name,
            Draw = r => seats[r.Next(seats.Length)],
            Pay = s => pay,
            Category = s => "single",
            Prizes = seats.Select(s => s.Length).Distinct().ToDictionary(l => l, l => pay)
        };

        static string[] Numbers(int from, int to) => Enumerable.Range(from, to - from + 1).Select(i => i.ToString()).ToArray();

        // seats "<row><col>", e.g. Grid(3, 4) gives 00-03, 10-13, 20-23
        static string[] Grid(int rows, int cols, int colFrom = 0) =>
            Enumerable.Range(0, rows).SelectMany(r => Enumerable.Range(colFrom, cols).Select(c => r + "" + c)).ToArray();

        // doubleZero: the seat name of double zero, or null for a single-zero wheel
        static Game Roulette(string name, string doubleZero) => Pick(name, doubleZero != null ? Numbers(0, 36).Append(doubleZero).ToArray() : Numbers(0, 36), 36);

        // three digits "472": seats "2" (single), "72" (double) and "472" (triple) win
        static Game ThreeDigits(string name) => new Game
        {
            Name = name,
            Draw = r => r.Next(1000).ToString("000"),
            Winners = l => new[] { l.Substring(2), l.Substring(1), l },
            Pay = s => s.Length == 1 ? 9 : s.Length == 2 ? 90 : 900,
            Prizes = new Dictionary<int, int> { [1] = 9, [2] = 90, [3] = 900 }
        };

        // two digits "XY": andar seat "A"+Y, bahar seat "B"+X and the double "XY" win
        static Game TwoDigits(string name) => new Game
        {
            Name = name,
            Draw = r => r.Next(100).ToString("00"),
            Winners = l => new[] { "A" + l.Substring(1, 1), "B" + l.Substring(0, 1), l },
            Pay = s => s[0] == 'A' || s[0] == 'B' ? 9 : 90,
            Category = s => s[0] == 'A' ? "andhar" : s[0] == 'B' ? "bahar" : "double",
            AndharBahar = true,
            Prizes = new Dictionary<int, int> { [2] = 90 }
        };

        // a dealt card "<side><suit><card>": side 0 andar / 1 bahar, suit 0-3, card 1-13; the card's seat wins
        static Game Card(string name, bool twoRounds) => new Game
        {
            Name = name,
            Draw = r => r.Next(2) + "" + r.Next(4) + (r.Next(13) + 1),
            Winners = l => new[] { l.Substring(2) },
            Pay = s => 12,
            TwoRounds = twoRounds,
            Prizes = new Dictionary<int, int> { [1] = 12, [2] = 12 }
        };

        // the winning horse "1".."n" (GameTez reads horselist[lucky - 1]); horse k runs for seat k % 10, as GameTez's
        // Even button (seats 0, 2, 4, 6, 8) takes the even horses
        static Game Horses(string name, int n) => new Game
        {
            Name = name,
            Draw = r => (r.Next(n) + 1).ToString(),
            Winners = l => new[] { (int.Parse(l) % 10).ToString() },
            Pay = s => n - 1,
            Category = s => "single",
            Prizes = new Dictionary<int, int> { [1] = n - 1 }
        };

        /// <summary>Room name -> game, as GameController.OnRoomJoined routes the rooms.</summary>
        public static readonly Dictionary<string, Game> Table = new Dictionary<string, Game>
        {
            ["RT1"] = Roulette("RT1", null),           // RT3.GameR3
            ["RT2"] = Roulette("RT2", "37"),            // RT5.GameR5: double zero is seat "37" (shown "00")
            ["RT3"] = Roulette("RT3", "37"),            // RT4.GameR4: double zero is seat "37" (shown "00")
            ["RT4"] = Roulette("RT4", null),           // RT2.GameR2
            ["RT5"] = Roulette("RT5", "37"),            // AmericanRoulette.GameR: double zero is seat "37" (its wheel takes pocket int.Parse(lucky))
            ["RT6"] = Roulette("RT6", null),           // EuropeanRoulette2.GameR
            ["RT7"] = Roulette("RT7", null),
            ["TC1"] = ThreeDigits("Play Jeeto"),        // TC1.GameTC
            ["AB1"] = TwoDigits("Double Chance"),       // AB1.GameDC_AB
            ["STW1"] = Pick("Spin2win", Numbers(0, 9), 9),
            ["TSTW2"] = Pick("Spin2win", Numbers(0, 9), 9),   // STW2.GameSTW
            ["JJ1"] = Pick("Lucky Win", Grid(3, 4), 11),       // JJ1.GameJJ
            ["FC1"] = Pick("FC1", Grid(4, 13), 50),            // FC1.GameFC: suit + rank index, "05", "012"
            ["SC1"] = Pick("SC1", Grid(4, 4), 15),             // SC1.GameSC
            ["TFC1"] = Pick("TFC1", Grid(6, 4), 22),           // TFC1.GameTFC
            ["TWC1"] = Pick("TWC1", Grid(5, 4), 18),           // TWC1.Game20C
            ["STW10"] = Pick("STW10", Numbers(1, 10), 9),      // LCT.GameLCT
            ["STW12"] = Pick("STW12", Numbers(1, 10), 9),      // LCT.GameLCT too
            ["STW12_2"] = Pick("STW12_2", Numbers(0, 9), 9),   // RK1.GameRK: seats "0".."9"
            ["HR1"] = Horses("HR1", 10),                       // HR1.GameTez
            ["JM1"] = Pick("JM1", Numbers(0, 9), 9),           // JM1.GameJM: the die shows the lucky "0".."9"
            ["ABC1"] = Card("ABC1", false),                    // ABC1.GameAB
            ["ABRC1"] = Card("ABRC1", true),                   // ABC_C.GameAB, two betting rounds
        };
    }
}
