using System.IO;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs of HR1 (horse race), JJ1 (card wheel) and JM1 (dice), each driven from its lobby icon.</summary>
public class HrJjJmTests
{
    static string Game(string room) => room == "HR1" ? "Canvas/GameTez" : room == "JJ1" ? "Canvas/GameJJ" : "Canvas/GameJM";
    static string Seat(string room, string seat) => Game(room) + (room == "HR1" ? "/bettingSection/" : room == "JJ1" ? "/betBtnContainer/" : "/board/") + seat;
    static string[] Seats(string room) => room == "JJ1" ? new[] { "00", "01", "02", "03", "10", "11", "12", "13", "20", "21", "22", "23" } : Enumerable.Range(0, 10).Select(i => i.ToString()).ToArray();

    static string Text(Harness h, string path) => h.Find(path).GetComponent<Text>().text;
    static string Status(Harness h, string room) => Text(h, Game(room) + (room == "JM1" ? "/intructionPanel/msgTxt" : "/statusMsgTxt"));
    static string Balance(Harness h) => Text(h, "Canvas/header/balChipTxt0");
    static string InPlay(Harness h, string room) => Text(h, Game(room) + "/inplayTxt");
    static string Timer(Harness h, string room) => Text(h, Game(room) + (room == "JJ1" ? "/timerTxt" : "/timerTxt/timerTxt"));

    // the stake shown on a seat: HR1/JM1 in the seat's child 0/1, JJ1 on the chip GameJJ puts on it
    static string SeatValue(Harness h, string room, string seat)
    {
        var b = h.Find(Seat(room, seat));
        var t = room == "JJ1" ? b.GetComponent<JJ1.Button_JJ>().valueChipG.transform.GetChild(0) : b.transform.GetChild(0).GetChild(1);
        return t.GetComponent<Text>().text;
    }

    static Harness Open(string user, string room, int roundSecs, params string[] serverArgs)
    {
        var h = new Harness(roundSecs, "1.0", serverArgs);
        if (user == "printer1")
            Harness.PrintEveryTicket();
        h.Login(user);
        h.Open(room);
        Assert.True(h.Until(() => Status(h, room) == STW2.Constants_STW.PLACE_YOUR_CHIPS, 5));
        return h;
    }

    [Theory]
    [InlineData("HR1")]
    [InlineData("JJ1")]
    [InlineData("JM1")]
    public void OpenShowsBalanceTimerAndRound(string room)
    {
        using var h = Open("player1", room, 30);
        Assert.Equal("10000", Balance(h));
        string timer = Timer(h, room);
        Assert.InRange(int.Parse(timer), 20, 30);
        Assert.Equal(room == "HR1" ? 3 : 2, timer.Length);
        // HR1 and JJ1 show the game id, JM1 the spin number
        Assert.Matches(room == "JM1" ? "^1$" : "^1[0-9]{5}$", Text(h, Game(room) + "/roomIDTxt"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// A player with 15000: chips follow on the seat, the balance and in play; undo, double and clear; the seat's limit
    /// (10000) and then the balance refuse a chip with the game's own message.
    /// </summary>
    [Theory]
    [InlineData("HR1", "3", "4")]
    [InlineData("JJ1", "12", "13")]
    [InlineData("JM1", "4", "5")]
    public void BetsFollowChipUndoDoubleClearAndBalance(string room, string seat, string other)
    {
        string data = Path.Combine(Path.GetTempPath(), "data-" + System.Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(data, File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data.json")).Replace("\"balance\": 10000", "\"balance\": 15000"));
        using var h = Open("player1", room, 40, "--data", data);
        string g = Game(room), s = Seat(room, seat);
        h.Run($"click {g}/betChipsController/Chip100\nclick {s}\nclick {s}");
        Assert.Equal("200", SeatValue(h, room, seat));
        Assert.Equal("14800", Balance(h));
        Assert.Equal("200", InPlay(h, room));
        h.Run($"rclick {s}");
        Assert.Equal("100", SeatValue(h, room, seat));
        Assert.Equal("14900", Balance(h));
        h.Run($"click {g}/doubleBtn");
        Assert.Equal("200", SeatValue(h, room, seat));
        Assert.Equal("14800", Balance(h));
        h.Run($"click {g}/clearBtn");
        Assert.Equal("", SeatValue(h, room, seat));
        Assert.Equal("15000", Balance(h));
        // ten chips of 1000 fill the seat's limit; the eleventh is refused with the game's message
        h.Run($"click {g}/betChipsController/Chip1000\n" + string.Join("\n", Enumerable.Repeat("click " + s, 11)));
        Assert.Equal("10000", SeatValue(h, room, seat));
        Assert.Equal("5000", Balance(h));
        Assert.Equal(STW2.Constants_STW.MAX_LIMIT_REACHED, Status(h, room));
        // five more take the rest of the balance; the sixth is refused
        h.Run(string.Join("\n", Enumerable.Repeat("click " + Seat(room, other), 6)));
        Assert.Equal("5000", SeatValue(h, room, other));
        Assert.Equal("0", Balance(h));
        Assert.Equal("15000", InPlay(h, room));
        Assert.Equal(STW2.Constants_STW.NOT_ENOUGH_POINTS, Status(h, room));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void JJ1GroupAndRandomButtonsBetOnTheirSeats()
    {
        using var h = Open("player1", "JJ1", 40);
        // "row0" takes the seats ending in 0, "column2" the seats 20..23
        h.Run("click Canvas/GameJJ/betChipsController/Chip50\nclick Canvas/GameJJ/row0\nclick Canvas/GameJJ/column2");
        Assert.Equal(new[] { "50", "", "", "", "50", "", "", "", "100", "50", "50", "50" }, Seats("JJ1").Select(s => SeatValue(h, "JJ1", s)));
        Assert.Equal("9650", Balance(h));
        h.Run("click Canvas/GameJJ/clearBtn\nclick Canvas/GameJJ/random4");
        Assert.Equal(4, Seats("JJ1").Count(s => SeatValue(h, "JJ1", s) == "50"));
        Assert.Equal("9800", Balance(h));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// A chip of 10 on seats: the bets go out when betting stops, the draw plays through the game's race, wheel or
    /// dice, and the winning seat pays what the server computed: HR1 and JM1 9 x 10, JJ1 11 x 10. HR1's draw is seeded
    /// to horse 10, which runs for seat "0"; JJ1 and JM1 have every seat covered. The reset opens the next round with an
    /// empty board, where Repeat lays the bets again; reopening the game shows the result in the history.
    /// </summary>
    [Theory]
    [InlineData("HR1", "0", "90", "10080")]
    [InlineData("JJ1", null, "110", "9990")]
    [InlineData("JM1", null, "90", "9990")]
    public void RoundPaysTheServersWinAndScoresTheResult(string room, string seat, string win, string balance)
    {
        // the server's first draw of HR1 is Next(10) + 1 of its seeded Random
        string[] seed = room == "HR1" ? new[] { "--seed", Enumerable.Range(1, 1000).First(n => new System.Random(n).Next(10) + 1 == 10) + "" } : new string[0];
        using var h = Open("player1", room, 20, seed);
        string g = Game(room);
        string round = Text(h, g + "/roomIDTxt");
        var seats = seat == null ? Seats(room) : new[] { seat };
        h.Run($"click {g}/betChipsController/Chip10\n" + string.Join("\n", seats.Select(s => "click " + Seat(room, s))));
        Assert.Equal(seats.Length * 10 + "", InPlay(h, room));
        // the server's stop sends the bets, so the game's own close at 5 s gives none of the stake back
        Assert.True(h.Until(() => InPlay(h, room) == "0", 30));
        Assert.Equal(10000 - seats.Length * 10 + "", Balance(h));
        var dialog = h.Find(g + "/winDialog");
        Assert.True(h.Until(() => dialog.activeSelf && Text(h, g + "/winDialog/winTxt") == win, 35));
        Assert.Equal(balance, Balance(h));
        // the result the game showed is the score card's newest entry
        string lucky = room == "HR1" ? Text(h, g + "/trackSection/resultTxt") : room == "JM1" ? Text(h, g + "/diceController/faceTxt")
            : Seats(room).Single(s => h.Find(Seat(room, s)).transform.GetChild(1).GetComponent<Animator>().enabled);
        Assert.Equal(lucky, h.Find(g + "/scoreCard/His0").transform.GetChild(0).GetComponent<Text>().text);
        // the reset: a new round number, the board empty and open for bets
        Assert.True(h.Until(() => Text(h, g + "/roomIDTxt") != round && Status(h, room) == STW2.Constants_STW.PLACE_YOUR_CHIPS, 15));
        Assert.Equal("0", InPlay(h, room));
        Assert.Equal("", SeatValue(h, room, seats[0]));
        // Repeat lays the bets sent at the stop again
        Assert.True(h.Until(() => h.Find(g + "/repeatBtn").GetComponent<Button>().interactable, 10));
        h.Run($"click {g}/repeatBtn");
        Assert.Equal(seats.Length * 10 + "", InPlay(h, room));
        // back in the game, init brings the result history to the score card
        h.Run("click Canvas/header/closeGameBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY, 5));
        h.Open(room);
        Assert.True(h.Until(() => h.Find(g + "/scoreCard/His0").transform.GetChild(0).GetComponent<Text>().text == lucky, 5));
        Assert.Empty(EngineHost.Errors);
    }
    /// <summary>
    /// On a normal terminal the bets go out at the server's stop and the game's own close (5 s) gives back only what it
    /// still holds in play, so the balance is the server's whether the round is lost or won.
    /// </summary>
    [Fact]
    public void BalanceAfterTheRoundIsTheServers()
    {
        using var h = Open("player1", "JM1", 12);
        h.Run("click Canvas/GameJM/betChipsController/Chip100\nclick " + Seat("JM1", "3"));
        var face = h.Find("Canvas/GameJM/diceController/faceTxt").GetComponent<Text>();
        Assert.True(h.Until(() => face.text != "" && h.Find("Canvas/GameJM/winTxt").GetComponent<Text>().enabled, 20));
        Assert.Equal(face.text == "3" ? "10800" : "9900", Balance(h));
    }

    static string[] Printed(Harness h) => Directory.Exists(h.Tickets) ? Directory.GetFiles(h.Tickets).OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];

    /// <summary>
    /// A printer terminal that prints its tickets: Bet saves 10 on every seat as a ticket (printed, its number shown,
    /// the stake taken); Repeat places its bets again and Bet saves a second; a claim before the draw is refused by the
    /// server. The info panel shows the rules, loads the day's tickets over HTTP, lists them (JM1's own panel the
    /// tickets JM1 keeps in its own list) and cancels the second there, its stake back. Once drawn, the first ticket is
    /// claimed (JM1: in its panel), paid what the server computed and printed from the loaded tickets.
    /// </summary>
    [Theory]
    [InlineData("HR1")]
    [InlineData("JJ1")]
    [InlineData("JM1")]
    public void PrinterSavesRepeatsCancelsAndClaimsTickets(string room)
    {
        // JM1's info panel is its own (UNIQUE), HR1 and JJ1 open the lobby's
        string panel = room == "JM1" ? Game(room) + "/infoPanel" : "Canvas/infoPanelContainer/printerPanel";
        using var h = Open("printer1", room, 24);
        string g = Game(room), saved = STW2.Constants_STW.TICKET_SAVED;
        int stake = Seats(room).Length * 10;
        string Save(string before)
        {
            h.Run($"click {g}/betBtn");
            Assert.True(h.Until(() => Status(h, room).StartsWith(saved) && Status(h, room) != before, 5));
            return Status(h, room).Substring(saved.Length);
        }
        void Claim(string ticket, string answer)
        {
            h.Run($"click Canvas/header/claimPopUp/openBtn\ntype Canvas/header/claimPopUp/ticketID {ticket}\nclick Canvas/header/claimPopUp/claimBtn");
            Assert.True(h.Until(() => Status(h, room) == answer, 5));
        }
        // time for two tickets before betting closes
        Assert.True(h.Until(() => int.Parse(Timer(h, room)) >= 12, 30));
        string round = Text(h, g + "/roomIDTxt");
        h.Run($"click {g}/betChipsController/Chip10\n" + string.Join("\n", Seats(room).Select(s => "click " + Seat(room, s))));
        string kept = Save("");
        Assert.Equal(10000 - stake + "", Balance(h));
        Assert.Equal("", SeatValue(h, room, Seats(room)[0]));
        Assert.True(h.Until(() => Printed(h).Length == 1, 5));
        Assert.Contains("Ticket No : " + kept, Printed(h)[0]);
        h.Run($"click {g}/repeatBtn");
        Assert.Equal("10", SeatValue(h, room, Seats(room)[0]));
        string other = Save(saved + kept);
        Assert.Equal(10000 - 2 * stake + "", Balance(h));
        Claim(kept, STW2.Constants_STW.INVALID_CLAIM);

        h.Run($"click {g}/infoBtn");
        Assert.True(h.Find(panel + "/rulesImg").activeInHierarchy);
        h.Run($"click {panel}/historyBtn");
        Assert.True(h.Until(() => h.Find($"{panel}/gameHistoryCont/{other}R") != null, 5));
        h.Run($"click {panel}/gameHistoryCont/{other}R\nclick {panel}/cancelBtn");
        Assert.True(h.Until(() => Status(h, room) == STW2.Constants_STW.TICKET_CANCELED, 5));
        Assert.Equal(10000 - stake + "", Balance(h));
        // drawn: the claim (JM1: in its own panel) is paid and printed from the tickets loaded over HTTP
        Assert.True(h.Until(() => Text(h, g + "/roomIDTxt") != round, 30));
        int printed = Printed(h).Length;
        if (room == "JM1")
        {
            h.Run($"click {panel}/historyBtn");
            Assert.True(h.Until(() => h.Find($"{panel}/gameHistoryCont/{kept}R") != null, 5));
            h.Run($"click {panel}/gameHistoryCont/{kept}R\nclick {panel}/claimBtn");
            Assert.True(h.Until(() => Status(h, room) == STW2.Constants_STW.TICKET_CLAIMED, 5));
        }
        else
            Claim(kept, STW2.Constants_STW.TICKET_CLAIMED);
        Assert.Equal("9990", Balance(h));
        Assert.True(h.Until(() => Printed(h).Length == printed + 1, 5));
        Assert.Matches("CLAIMED TICKET\n(.*\n)*Ticket No : " + kept + "\n", Printed(h).Last());
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The info button on a normal terminal shows the rules page of the game that is open.</summary>
    [Theory]
    [InlineData("HR1")]
    [InlineData("JJ1")]
    [InlineData("JM1")]
    public void InfoShowsTheGamesRules(string room)
    {
        using var h = Open("player1", room, 30);
        string panel = room == "JM1" ? Game(room) + "/infoPanel" : "Canvas/infoPanelContainer/normalPanel";
        h.Run($"click {Game(room)}/infoBtn");
        Assert.True(h.Find(panel).activeInHierarchy);
        Assert.Equal(room, Text(h, panel + "/gameIDTxt"));
        var rules = room == "HR1" ? h.Find(Game(room)).GetComponent<HR1.GameTez>().rulesPage
            : room == "JJ1" ? h.Find(Game(room)).GetComponent<JJ1.GameJJ>().rulesPage : h.Find(Game(room)).GetComponent<JM1.GameJM>().rulesPage;
        Assert.Same(rules, h.Find(panel + "/rulesImg").GetComponent<Image>().sprite);
    }

    static AudioSource Sound(Harness h, string room) => room == "JM1"
        ? h.Find(Game(room)).GetComponent<JM1.AudioManager_JM>().effectsAudioSource
        : h.Find(Game(room)).GetComponent<FC1.AudioManager_FC>().effectsAudioSource;

    /// <summary>The game's sound follows the lobby's mute setting; the header's close button returns to the lobby.</summary>
    [Theory]
    [InlineData("HR1")]
    [InlineData("JJ1")]
    [InlineData("JM1")]
    public void MuteFollowsTheSettingAndCloseReturnsToTheLobby(string room)
    {
        using var h = new Harness(roundSecs: 30);
        h.Login("player1");
        h.Open(room);
        bool muted = Sound(h, room).mute;
        h.Run("click Canvas/header/closeGameBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY, 5));
        Assert.Null(h.Find(Game(room)));
        h.Run("click Canvas/settingsBtn\nclick Canvas/settingsPanel/muteBtn\nclick Canvas/settingsPanel/closeBtn");
        h.Open(room);
        Assert.Equal(!muted, Sound(h, room).mute);
        Assert.Empty(EngineHost.Errors);
    }
}
