using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// TC1 (a three-digit draw: single, double and triple seats, the triples on ten tabs), TFC1 and TWC1 (a wheel of
/// 24 or 20 two-digit seats with row and column groups), played from the lobby icon.
/// </summary>
public class TcTests
{
    // room -> the game object's path, and a seat, a group and a random button of its board
    static string Game(string room) => room == "TC1" ? "Canvas/GameTC/" : room == "TFC1" ? "Canvas/GameTFC1/" : "Canvas/Game20C/";
    static string Seat(string room, string seat) => Game(room) + (room != "TC1" ? "betBtnContainer/" : seat.Length == 1 ? "singleBtnContainer/" : seat.Length == 2 ? "doubleBtnContainer/" : "tripleTabManager/Tab" + seat[0] + "/") + seat;
    static string Status(string room) => Game(room) + (room == "TC1" ? "statusMsgTxt" : "instructionPanel/msgTxt");

    static string Text(Harness h, string path) => h.Find(path).GetComponent<Text>().text;

    static Harness OpenGame(string room, string user, int roundSecs, params string[] serverArgs)
    {
        var h = new Harness(roundSecs, "1.0", serverArgs);
        if (user == "printer1")
            Harness.PrintEveryTicket();
        h.Login(user);
        h.Open(room);
        Assert.True(h.Until(() => h.Find(Game(room) + "buttonBlocker")?.activeSelf == false));
        return h;
    }

    [Fact]
    public void TcBetsOnSeatsRowsTabsAndRandomWithUndoClearAndDouble()
    {
        using var h = OpenGame("TC1", "player1", 30);
        string g = Game("TC1");
        // init: balance, the round's timer and number
        Assert.Equal("10000", Text(h, g + "balanceTxt"));
        Assert.InRange(int.Parse(Text(h, g + "timerTxt")), 10, 30);
        Assert.Equal(GameController.Instance.spinID, Text(h, g + "roomIDTxt"));

        h.Run($"click {g}betChipsController/Chip50\nclick {Seat("TC1", "7")}\nclick {Seat("TC1", "72")}\nclick {g}tripleTabManager/TabBtn4\nclick {Seat("TC1", "472")}");
        Assert.Equal("50", Text(h, Seat("TC1", "472") + "/valueTxt"));
        Assert.Equal("9850", Text(h, g + "balanceTxt"));
        Assert.Equal("150", Text(h, g + "inplayTxt"));
        // a row of the double board and a column of tab 4
        h.Run($"click {g}betChipsController/Chip10\nclick {g}DoubleRow3\nclick {g}TripleCol2");
        Assert.Equal("10", Text(h, Seat("TC1", "35") + "/valueTxt"));
        Assert.Equal("60", Text(h, Seat("TC1", "472") + "/valueTxt"));
        Assert.Equal("350", Text(h, g + "inplayTxt"));
        // undo the stake on 7 and the column
        h.Run($"rclick {Seat("TC1", "7")}\nrclick {g}TripleCol2");
        Assert.Equal("", Text(h, Seat("TC1", "7") + "/valueTxt"));
        Assert.Equal("50", Text(h, Seat("TC1", "472") + "/valueTxt"));
        Assert.Equal("200", Text(h, g + "inplayTxt"));
        // ten random seats of tab 4 replace its bets
        h.Run($"click {g}RandomR10");
        Assert.Equal(10, Enumerable.Range(400, 100).Count(i => Text(h, Seat("TC1", i.ToString()) + "/valueTxt") == "10"));
        Assert.Equal("250", Text(h, g + "inplayTxt"));
        // clear, then a seat doubled
        h.Run($"click {g}clearBtn\nclick {Seat("TC1", "9")}\nclick {g}doubleBtn");
        Assert.Equal("20", Text(h, Seat("TC1", "9") + "/valueTxt"));
        Assert.Equal("9980", Text(h, g + "balanceTxt"));
        // over the balance: the game's own message
        h.Run($"click {g}betChipsController/Chip1000\n" + string.Join("\n", Enumerable.Range(0, 10).Select(i => "click " + Seat("TC1", i + "0"))));
        Assert.Equal(STW2.Constants_STW.NOT_ENOUGH_POINTS, Text(h, Status("TC1")));
        // mute, then back to the lobby
        h.Run("click Canvas/header/muteButton");
        Assert.False(h.Find(g + "effectsAudioSource").GetComponent<AudioSource>().enabled);
        h.Run("click Canvas/header/closeGameBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY && h.Find(g.TrimEnd('/')) == null));
    }

    // the stake a TFC1/TWC1 seat or group shows on its chip
    static string Chip(Harness h, string path) => h.Find(path).GetComponent<Button>().transform.Cast<Transform>().Last().GetChild(0).GetComponent<Text>().text;

    [Theory]
    [InlineData("TFC1")]
    [InlineData("TWC1")]
    public void WheelBetsOnSeatsRowsColumnsAndRandomWithUndoDoubleAndClear(string room)
    {
        using var h = OpenGame(room, "player1", 30);
        string g = Game(room);
        // init: balance, the round's timer and number, the player
        Assert.Equal("10000", Text(h, g + "balanceTxt"));
        Assert.InRange(int.Parse(Text(h, g + "timerTxt")), 10, 30);
        Assert.Equal(GameController.Instance.spinID, Text(h, g + "roomIDTxt"));
        Assert.Equal("player1", Text(h, g + "usernameTxt"));

        // a seat's second stake taken back
        h.Run($"click {g}betChipsController/Chip50\nclick {Seat(room, "21")}\nclick {Seat(room, "21")}\nrclick {Seat(room, "21")}");
        Assert.Equal("50", Chip(h, Seat(room, "21")));
        Assert.Equal("50", Text(h, g + "inplayTxt"));
        h.Run($"click {g}betChipsController/Chip10\nclick {g}Row1\nclick {g}Col2");
        Assert.Equal("70", Chip(h, Seat(room, "21")));
        Assert.Equal("10", Chip(h, g + "Row1"));
        Assert.Equal(room == "TFC1" ? "150" : "140", Text(h, g + "inplayTxt"));
        // the row taken back
        h.Run($"rclick {g}Row1");
        Assert.Equal("60", Chip(h, Seat(room, "21")));
        Assert.Equal("Play", Chip(h, g + "Row1"));
        Assert.Equal("90", Text(h, g + "inplayTxt"));
        // four random seats replace the board, then doubled
        h.Run($"click {g}Random4");
        Assert.Equal("40", Text(h, g + "inplayTxt"));
        h.Run($"click {g}doubleBtn");
        Assert.Equal("80", Text(h, g + "inplayTxt"));
        Assert.Equal("9920", Text(h, g + "balanceTxt"));
        h.Run($"click {g}clearBtn");
        Assert.Equal("0", Text(h, g + "inplayTxt"));
        Assert.Equal("10000", Text(h, g + "balanceTxt"));
        // over the balance: the game's own message
        h.Run($"click {g}betChipsController/Chip1000\n" + string.Join("\n", Enumerable.Range(0, 11).Select(i => "click " + Seat(room, i / 4 + "" + i % 4))));
        Assert.Equal(STW2.Constants_STW.NOT_ENOUGH_POINTS, Text(h, Status(room)));
        Assert.Equal("0", Text(h, g + "balanceTxt"));
        // mute, then back to the lobby
        h.Run("click Canvas/header/muteButton");
        Assert.False(h.Find(g + "effectsAudioSource").GetComponent<AudioSource>().enabled);
        h.Run("click Canvas/header/closeGameBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY && h.Find(g.TrimEnd('/')) == null));
    }

    /// <summary>
    /// Stakes 10 on every single seat (TC1) or row (TFC1, TWC1), so one seat always wins: the bets go out when
    /// betting stops, the draw plays through the wheel to the result, and the win and balance are the server's;
    /// reopened, the game's init shows the result in its history.
    /// (A normal terminal's board is cleared when betting stops, so it has no repeat set.)
    /// </summary>
    [Theory]
    [InlineData("TC1", 90, 9990)]
    [InlineData("TFC1", 220, 9980)]
    [InlineData("TWC1", 180, 9980)]
    public void RoundSendsTheBetsAndShowsTheServersWin(string room, int win, int balance)
    {
        // 12 s: the client's first lag check (4 s after joining) takes its second off well before its own close at 5,
        // which only an exact 5 triggers
        using var h = OpenGame(room, "player1", 12);
        string g = Game(room), round = GameController.Instance.spinID;
        h.Run($"click {g}betChipsController/Chip10\n" + string.Join("\n", room == "TC1"
            ? Enumerable.Range(0, 10).Select(i => "click " + Seat(room, i.ToString()))
            : Enumerable.Range(0, 4).Select(i => "click " + g + "Row" + i)));
        Assert.Equal(room == "TC1" ? "100" : room == "TFC1" ? "240" : "200", Text(h, g + "inplayTxt"));
        Assert.True(h.Until(() => h.Find(g + "winDialog").activeSelf, 30));
        Assert.Equal(win.ToString(), Text(h, g + "winDialog/winTxt"));
        Assert.Equal(balance.ToString(), Text(h, g + "balanceTxt"));
        Assert.Equal(balance.ToString(), Text(h, "Canvas/header/balChipTxt0"));
        // the score card's newest result is the lucky number the seats show
        string His(int i) => h.Find(g + "scoreCard/His" + i)?.transform.GetChild(0).GetComponent<Text>().text;
        string lucky = His(0);
        Assert.Matches(room == "TC1" ? "^\\d{3}$" : "^\\d\\d$", lucky);
        // the reset started the next round
        Assert.NotEqual(round, GameController.Instance.spinID);
        Assert.Equal(GameController.Instance.spinID, Text(h, g + "roomIDTxt"));
        // back in the lobby and in again: init brings the result history, the lucky number newest or, drawn again
        // meanwhile, next (the close button is off from the client's close of betting until the result shows)
        Assert.True(h.Until(() => h.Find("Canvas/header/closeGameBtn").GetComponent<Button>().interactable, 25));
        h.Run("click Canvas/header/closeGameBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY && h.Find(g.TrimEnd('/')) == null));
        h.Open(room);
        Assert.True(h.Until(() => His(0) == lucky || His(1) == lucky, 5));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// A player (server data with 20000) whose balance passes the seat limit of 10000 (TC1's from the server's init,
    /// TFC1's and TWC1's their own): the 11th chip of 1000 on a seat shows the game's own message and is not taken.
    /// </summary>
    [Theory]
    [InlineData("TC1", "472")]
    [InlineData("TFC1", "21")]
    [InlineData("TWC1", "43")]
    public void ASeatOverItsLimitShowsTheGamesMessage(string room, string seat)
    {
        string data = Path.Combine(Path.GetTempPath(), "data-" + System.Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(data, File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data.json")).Replace("\"balance\": 10000", "\"balance\": 20000"));
        using var h = OpenGame(room, "player1", 30, "--data", data);
        File.Delete(data);
        string g = Game(room);
        h.Run($"click {g}betChipsController/Chip1000" + (room == "TC1" ? $"\nclick {g}tripleTabManager/TabBtn4" : "") + string.Concat(Enumerable.Repeat("\nclick " + Seat(room, seat), 11)));
        Assert.Equal(STW2.Constants_STW.MAX_LIMIT_REACHED, Text(h, Status(room)));
        Assert.Equal("10000", room == "TC1" ? Text(h, Seat(room, seat) + "/valueTxt") : Chip(h, Seat(room, seat)));
        Assert.Equal("10000", Text(h, g + "balanceTxt"));
        Assert.Equal("10000", Text(h, g + "inplayTxt"));
    }

    /// <summary>
    /// A printer terminal: Bet saves a ticket (printed), the info panel shows the rules and the ticket list from the
    /// server's history; of two tickets the one chosen there is cancelled, its points given back, and the other is
    /// claimed once drawn.
    /// </summary>
    [Theory]
    [InlineData("TC1", "7")]
    [InlineData("TFC1", "21")]
    [InlineData("TWC1", "43")]
    public void PrinterSavesTicketsCancelsOneAndClaimsOne(string room, string seat)
    {
        using var h = OpenGame(room, "printer1", 10);
        string g = Game(room), panel = "Canvas/infoPanelContainer/printerPanel/", round = GameController.Instance.spinID;
        string Save(string chip, string before)
        {
            h.Run($"click {g}betChipsController/Chip{chip}\nclick {Seat(room, seat)}\nclick {g}betBtn");
            Assert.True(h.Until(() => Text(h, Status(room)).StartsWith(STW2.Constants_STW.TICKET_SAVED) && Text(h, Status(room)) != before));
            return Text(h, Status(room)).Substring(STW2.Constants_STW.TICKET_SAVED.Length);
        }
        string kept = Save("10", "");
        // the saved board can be repeated
        h.Run($"click {g}repeatBtn");
        Assert.Equal("10", Text(h, g + "inplayTxt"));
        h.Run($"click {g}clearBtn");
        string cancelled = Save("50", STW2.Constants_STW.TICKET_SAVED + kept);
        Assert.Equal("9940", Text(h, g + "balanceTxt"));
        Assert.True(h.Until(() => Directory.Exists(h.Tickets) && Directory.GetFiles(h.Tickets).Length == 2));
        Assert.Contains("Ticket No : " + cancelled, Directory.GetFiles(h.Tickets).OrderBy(f => f).Select(File.ReadAllText).Last());

        h.Run($"click {g}infoBtn");
        Assert.True(h.Find(panel + "rulesImg").activeInHierarchy);
        h.Run($"click {panel}historyBtn");
        Assert.True(h.Until(() => h.Find(panel + "gameHistoryCont/" + cancelled + "R") != null));
        h.Run($"click {panel}gameHistoryCont/{cancelled}R\nclick {panel}cancelBtn");
        Assert.True(h.Until(() => Text(h, panel + "statusTxt") == STW2.Constants_STW.TICKET_CANCELED));
        Assert.Equal("9990", Text(h, "Canvas/header/balChipTxt0"));

        // drawn: claimed by its number from the header, and printed
        Assert.True(h.Until(() => GameController.Instance.spinID != round, 15));
        h.Run($"click Canvas/header/claimPopUp/openBtn\ntype Canvas/header/claimPopUp/ticketID {kept}\nclick Canvas/header/claimPopUp/claimBtn");
        Assert.True(h.Until(() => Text(h, Status(room)) == STW2.Constants_STW.TICKET_CLAIMED));
        Assert.True(h.Until(() => Directory.GetFiles(h.Tickets).Length == 4));
        Assert.Contains("Ticket No : " + kept, Directory.GetFiles(h.Tickets).OrderBy(f => f).Select(File.ReadAllText).Last());
    }
}
