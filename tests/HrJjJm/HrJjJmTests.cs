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
        string timer = room == "JJ1" ? Text(h, Game(room) + "/timerTxt") : Text(h, Game(room) + "/timerTxt/timerTxt");
        Assert.InRange(int.Parse(timer), 20, 30);
        Assert.Equal(room == "HR1" ? 3 : 2, timer.Length);
        // HR1 and JJ1 show the game id, JM1 the spin number
        Assert.Matches(room == "JM1" ? "^1$" : "^1[0-9]{5}$", Text(h, Game(room) + "/roomIDTxt"));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("HR1", "3")]
    [InlineData("JJ1", "12")]
    [InlineData("JM1", "4")]
    public void BetsFollowChipUndoDoubleClearAndBalance(string room, string seat)
    {
        using var h = Open("player1", room, 40);
        string g = Game(room), s = Seat(room, seat);
        h.Run($"click {g}/betChipsController/chip100\nclick {s}\nclick {s}");
        Assert.Equal("200", SeatValue(h, room, seat));
        Assert.Equal("9800", Balance(h));
        Assert.Equal("200", InPlay(h, room));
        h.Run($"rclick {s}");
        Assert.Equal("100", SeatValue(h, room, seat));
        Assert.Equal("9900", Balance(h));
        h.Run($"click {g}/doubleBtn");
        Assert.Equal("200", SeatValue(h, room, seat));
        Assert.Equal("9800", Balance(h));
        h.Run($"click {g}/clearBtn");
        Assert.Equal("", SeatValue(h, room, seat));
        Assert.Equal("10000", Balance(h));
        // ten chips of 1000 take the whole balance; the eleventh is refused with the game's message
        h.Run($"click {g}/betChipsController/chip1000\n" + string.Join("\n", Enumerable.Repeat("click " + s, 11)));
        Assert.Equal("10000", SeatValue(h, room, seat));
        Assert.Equal("0", Balance(h));
        Assert.Equal(STW2.Constants_STW.NOT_ENOUGH_POINTS, Status(h, room));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void JJ1GroupAndRandomButtonsBetOnTheirSeats()
    {
        using var h = Open("player1", "JJ1", 40);
        // "row0" takes the seats ending in 0, "column2" the seats 20..23
        h.Run("click Canvas/GameJJ/betChipsController/chip50\nclick Canvas/GameJJ/row0\nclick Canvas/GameJJ/column2");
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
    /// to horse 10, which runs for seat "0"; JJ1 and JM1 have every seat covered. The next round starts; reopening the
    /// game shows the result in the history.
    /// </summary>
    [Theory]
    [InlineData("HR1", "0", "90", "10080")]
    [InlineData("JJ1", null, "110", "9990")]
    [InlineData("JM1", null, "90", "9990")]
    public void RoundPaysTheServersWinAndScoresTheResult(string room, string seat, string win, string balance)
    {
        // the server's first draw of HR1 is Next(10) + 1 of its seeded Random
        string[] seed = room == "HR1" ? new[] { "--seed", Enumerable.Range(1, 1000).First(n => new System.Random(n).Next(10) + 1 == 10) + "" } : new string[0];
        using var h = Open("player1", room, 12, seed);
        string g = Game(room);
        string round = Text(h, g + "/roomIDTxt");
        var seats = seat == null ? Seats(room) : new[] { seat };
        h.Run($"click {g}/betChipsController/chip10\n" + string.Join("\n", seats.Select(s => "click " + Seat(room, s))));
        Assert.Equal(seats.Length * 10 + "", InPlay(h, room));
        var dialog = h.Find(g + "/winDialog");
        Assert.True(h.Until(() => dialog.activeSelf && Text(h, g + "/winDialog/winTxt") == win, 25));
        Assert.Equal(balance, Balance(h));
        // the result the game showed is the score card's newest entry
        string lucky = room == "HR1" ? Text(h, g + "/trackSection/resultTxt") : room == "JM1" ? Text(h, g + "/diceController/faceTxt")
            : Seats(room).Single(s => h.Find(Seat(room, s)).transform.GetChild(1).GetComponent<Animator>().enabled);
        Assert.Equal(lucky, h.Find(g + "/scoreCard/slot0").transform.GetChild(0).GetComponent<Text>().text);
        Assert.NotEqual(round, Text(h, g + "/roomIDTxt"));
        // back in the game, init brings the result history to the score card
        h.Run("click Canvas/header/closeGameBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY, 5));
        h.Open(room);
        Assert.True(h.Until(() => h.Find(g + "/scoreCard/slot0").transform.GetChild(0).GetComponent<Text>().text == lucky, 5));
        Assert.Empty(EngineHost.Errors);
    }
    /// <summary>
    /// On a normal terminal the game gives back at its own close (5 s) what it still holds in play; the server's bet
    /// confirmation comes after it, so the balance is the server's whether the round is lost or won.
    /// </summary>
    [Fact]
    public void BalanceAfterTheRoundIsTheServers()
    {
        using var h = Open("player1", "JM1", 12);
        h.Run("click Canvas/GameJM/betChipsController/chip100\nclick " + Seat("JM1", "3"));
        var face = h.Find("Canvas/GameJM/diceController/faceTxt").GetComponent<Text>();
        Assert.True(h.Until(() => face.text != "" && h.Find("Canvas/GameJM/winTxt").GetComponent<Text>().enabled, 20));
        Assert.Equal(face.text == "3" ? "10800" : "9900", Balance(h));
    }

    /// <summary>
    /// A printer terminal: the Bet button saves a ticket (its number shown, the stake taken); Repeat places its bets
    /// again; a claim of it before the
    /// draw is refused by the server; the info panel lists the day's tickets from the server (history over HTTP), and
    /// cancelling the ticket there gives the stake back.
    /// </summary>
    [Theory]
    [InlineData("HR1", "1")]
    [InlineData("JJ1", "01")]
    [InlineData("JM1", "1")]
    public void PrinterSavesClaimsAndCancelsATicket(string room, string seat)
    {
        // JM1's info panel is its own (UNIQUE), HR1 and JJ1 open the lobby's
        string panel = room == "JM1" ? Game(room) + "/infoPanel" : "Canvas/infoPanelContainer/printerPanel";
        using var h = Open("printer1", room, 40);
        string g = Game(room);
        h.Run($"click {g}/betChipsController/chip500\nclick {Seat(room, seat)}\nclick {g}/betBtn");
        Assert.True(h.Until(() => Status(h, room).StartsWith(STW2.Constants_STW.TICKET_SAVED), 5));
        string ticket = Status(h, room).Substring(STW2.Constants_STW.TICKET_SAVED.Length);
        Assert.Equal("9500", Balance(h));
        Assert.Equal("", SeatValue(h, room, seat));
        // Repeat places the ticket's bets again
        h.Run($"click {g}/repeatBtn");
        Assert.Equal("500", SeatValue(h, room, seat));
        Assert.Equal("9000", Balance(h));
        h.Run($"click Canvas/header/claimPopUp/openBtn\ntype Canvas/header/claimPopUp/ticketID {ticket}\nclick Canvas/header/claimPopUp/claimBtn");
        Assert.True(h.Until(() => Status(h, room) == STW2.Constants_STW.INVALID_CLAIM, 5));
        Assert.Empty(EngineHost.Errors);
        // JM1 loads its tickets into its own gameHistoryList, which the info panel does not list: no cancel there
        if (room == "JM1") return;
        h.Run($"click {g}/infoBtn\nclick {panel}/historyBtn");
        Assert.True(h.Until(() => h.Find($"{panel}/gameHistoryCont/{ticket}R") != null, 5));
        h.Run($"click {panel}/gameHistoryCont/{ticket}R\nclick {panel}/cancelBtn");
        Assert.True(h.Until(() => Status(h, room) == STW2.Constants_STW.TICKET_CANCELED, 5));
        // the server's balance, the ticket's stake back
        Assert.Equal("10000", Balance(h));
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
