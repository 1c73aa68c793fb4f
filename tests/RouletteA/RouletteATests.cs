using System;
using System.Linq;
using System.Text.RegularExpressions;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using C = AmericanRoulette.Constants_RT;

/// <summary>
/// AmericanRoulette (room RT5, scene GameR1) and EuropeanRoulette2 (rooms RT6 and RT7, scene GameR6), from their
/// lobby icons. A seat click bets the chosen chip when the terminal's input is CHIPS (American) or CAMERA (European),
/// the setting INPUT_TYPE; else it opens the seat's amount field, which takes the typed amount only under KEYBOARD.
/// </summary>
public class RouletteATests
{
    static string Scene(string room) => room == "RT5" ? "GameR1" : "GameR6";
    static string Input(string room) => room == "RT5" ? "CHIPS" : "CAMERA";

    static Harness Start(string input, int roundSecs, string user, string room, params string[] serverArgs)
    {
        Environment.SetEnvironmentVariable("INPUT_TYPE", input);
        var h = new Harness(roundSecs, "1.0", serverArgs);
        h.Login(user);
        h.Open(room);
        Assert.True(h.Until(() => h.Screen.Contains(C.PLACE_YOUR_CHIPS)));
        return h;
    }

    static string Game(string room, string path) => "Canvas/" + Scene(room) + "/" + path;
    static string Seat(string room, string n) => Game(room, "Table/Cell" + n + "/" + n);
    static string Text(Harness h, string room, string field) => h.Find(Game(room, field)).GetComponent<Text>().text;

    [Theory]
    [InlineData("RT5")]
    [InlineData("RT6")]
    [InlineData("RT7")]
    public void OpenShowsBalanceTimerAndRound(string room)
    {
        using var h = Start(Input(room), 30, "player1", room);
        Assert.Equal("10000.00", Text(h, room, "balanceTxt"));
        Assert.Equal("100001", Text(h, room, "txtRoomID"));
        Assert.True(int.Parse(Text(h, room, "TimerTxt")) > 20);
        Assert.Equal(C.PLACE_YOUR_CHIPS, Text(h, room, "txtMsg"));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("RT5")]
    [InlineData("RT6")]
    public void BetsFollowBalanceUndoDoubleClearAndLimits(string room)
    {
        using var h = Start(Input(room), 60, "player1", room);
        h.Run($"click {Game(room, "Chips/Chip100")}\nclick {Seat(room, "5")}\nclick {Seat(room, "5")}\nclick {Game(room, "Table/RED")}\nclick {Game(room, "Table/1-2")}");
        Assert.Equal(("400", "9600.00"), (Text(h, room, "txtInPlay"), Text(h, room, "balanceTxt")));
        h.Run($"rclick {Seat(room, "5")}");
        Assert.Equal(("200", "9800.00"), (Text(h, room, "txtInPlay"), Text(h, room, "balanceTxt")));
        h.Run($"click {Game(room, "doubleBtn")}");
        Assert.Equal(("400", "9600.00"), (Text(h, room, "txtInPlay"), Text(h, room, "balanceTxt")));
        h.Run($"click {Game(room, "clearBtn")}");
        Assert.Equal(("0", "10000.00"), (Text(h, room, "txtInPlay"), Text(h, room, "balanceTxt")));
        h.Run($"click {Game(room, "Chips/Chip5000")}\nclick {Seat(room, "1")}\nclick {Seat(room, "1")}");
        Assert.Equal(C.MAX_LIMIT_REACHED, Text(h, room, "txtMsg"));
        h.Run($"click {Seat(room, "2")}\nclick {Seat(room, "3")}");
        Assert.Equal(C.NOT_ENOUGH_POINTS, Text(h, room, "txtMsg"));
        Assert.Equal(("10000", "0.00"), (Text(h, room, "txtInPlay"), Text(h, room, "balanceTxt")));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Under KEYBOARD a seat click opens its amount field, and the typed amount is the seat's bet.</summary>
    [Theory]
    [InlineData("RT5")]
    [InlineData("RT6")]
    public void KeyboardTerminalBetsTheTypedAmount(string room)
    {
        using var h = Start("KEYBOARD", 60, "player1", room);
        h.Run($"click {Seat(room, "5")}");
        Assert.True(h.Find(Game(room, "Table/Cell5/Field")).activeInHierarchy);
        h.Run($"type {Game(room, "Table/Cell5/Field")} 300");
        Assert.Equal(("300", "9700.00"), (Text(h, room, "txtInPlay"), Text(h, room, "balanceTxt")));
        h.Run($"type {Game(room, "Table/Cell5/Field")} 250");
        Assert.Equal(("250", "9750.00"), (Text(h, room, "txtInPlay"), Text(h, room, "balanceTxt")));
        // the typed amount replaces the seat's stake, so the 5000 cap sees 3000, not 4000 + 3000
        h.Run($"type {Game(room, "Table/Cell5/Field")} 4000\ntype {Game(room, "Table/Cell5/Field")} 3000");
        Assert.Equal(("3000", "7000.00"), (Text(h, room, "txtInPlay"), Text(h, room, "balanceTxt")));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The info panel's rules page and history; its report totals today's sales from playerGames, then the range the
    /// two calendars choose: from yesterday still holds today's bet, to yesterday holds nothing.
    /// </summary>
    [Theory]
    [InlineData("RT5")]
    [InlineData("RT6")]
    public void InfoPanelShowsRulesHistoryAndTheReportOfTheChosenDates(string room)
    {
        using var h = Start(Input(room), 10, "player1", room);
        h.Run($"click {Game(room, "Chips/Chip100")}\nclick {Seat(room, "5")}\nclick {Seat(room, "7")}");
        Assert.True(h.Until(() => Text(h, room, "txtMsg") == "Your bet have been accepted"));
        string panel = Game(room, "InfoPanel/");
        h.Run($"click {Game(room, "infoBtn")}");
        Assert.True(h.Find(panel + "gameHistoryCont").activeInHierarchy);
        h.Run($"click {panel}rulesBtn");
        Assert.True(h.Find(panel + "rulesImg").activeInHierarchy);
        Assert.Equal("rulesPage", h.Find(panel + "rulesImg").GetComponent<Image>().sprite.name);
        h.Run($"click {panel}reportBtn");
        Text Bet() => h.Find(panel + "Report/bet").GetComponent<Text>();
        Assert.True(h.Until(() => Bet().text == "200.00"));
        Assert.Equal("PLAYER1", h.Find(panel + "Report/userName").GetComponent<Text>().text.ToUpper());
        Bet().text = "";
        h.Run($"click {panel}Report/From/prevBtn\nclick {panel}Report/View");
        Assert.True(h.Until(() => Bet().text == "200.00"));
        h.Run($"click {panel}Report/To/prevBtn\nclick {panel}Report/View");
        Assert.True(h.Until(() => Bet().text == "0.00"));
        h.Run($"click {panel}closeBtn");
        Assert.False(h.Find(Game(room, "InfoPanel")).activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The game's sound follows the lobby's mute setting and its mute button's label; the header's close
    /// button returns to the lobby and leaves the room.</summary>
    [Theory]
    [InlineData("RT5")]
    [InlineData("RT6")]
    public void MuteAndExitToTheLobby(string room)
    {
        using var h = Start(Input(room), 30, "player1", room);
        bool muted = h.Find("Canvas/" + Scene(room) + "/effectsAudioSource").GetComponent<AudioSource>().mute;
        h.Run($"click {Game(room, "muteBtn")}");
        Assert.Equal("Sound Off", h.Find(Game(room, "muteBtn")).transform.GetChild(0).GetComponent<Text>().text);
        h.Run("click Canvas/header/closeGameBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY, 5));
        Assert.Null(h.Find("Canvas/" + Scene(room)));
        h.Run("click Canvas/settingsBtn\nclick Canvas/settingsPanel/muteBtn\nclick Canvas/settingsPanel/closeBtn");
        h.Open(room);
        Assert.Equal(!muted, h.Find("Canvas/" + Scene(room) + "/effectsAudioSource").GetComponent<AudioSource>().mute);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// On the printer terminal (printer1) Bet saves the bets as a ticket and clears the table; Repeat lays them
    /// again, saved as a second ticket, which the info panel's ticket list cancels; after the draw the header's claim
    /// field claims the first. Both parts start after the round's "last chance" second (its message would hide the
    /// answers; a round entered a second late skips it).
    /// </summary>
    [Theory]
    [InlineData("RT5")]
    [InlineData("RT6")]
    public void PrinterBetSavesTicketsRepeatsCancelsAndClaims(string room)
    {
        string panel = Game(room, "InfoPanel/");
        using var h = Start(Input(room), 16, "printer1", room);
        Assert.True(h.Until(() => int.Parse(Text(h, room, "TimerTxt")) is > 5 and < 15));
        h.Run($"click {Game(room, "Chips/Chip100")}\nclick {Seat(room, "5")}\nclick {Game(room, "betButton")}");
        Assert.True(h.Until(() => Text(h, room, "txtMsg").StartsWith(C.TICKET_SAVED)));
        string ticket = Text(h, room, "txtMsg").Substring(C.TICKET_SAVED.Length);
        Assert.Equal(("0", "9900.00"), (Text(h, room, "txtInPlay"), Text(h, room, "balanceTxt")));
        h.Run($"click {Game(room, "repeatBtn")}");
        Assert.Equal(("100", "9800.00"), (Text(h, room, "txtInPlay"), Text(h, room, "balanceTxt")));
        h.Run($"click {Game(room, "betButton")}");
        Assert.True(h.Until(() => Text(h, room, "txtMsg") != C.TICKET_SAVED + ticket && Text(h, room, "txtMsg").StartsWith(C.TICKET_SAVED)));
        string second = Text(h, room, "txtMsg").Substring(C.TICKET_SAVED.Length);
        h.Run($"click {Game(room, "infoBtn")}");
        Assert.True(h.Until(() => h.Find(panel + "gameHistoryCont/" + second + "R") != null));
        h.Run($"click {panel}gameHistoryCont/{second}R\nclick {panel}cancelBtn");
        Assert.True(h.Until(() => Text(h, room, "txtMsg") == C.TICKET_CANCELED));
        Assert.Equal("9900.00", Text(h, room, "balanceTxt"));
        string round = GameController.Instance.spinID;
        Assert.True(h.Until(() => GameController.Instance.spinID != round && int.Parse(Text(h, room, "TimerTxt")) is > 5 and < 15, 25));
        h.Run($"type Canvas/header/claimPopUp/ticketID {ticket}\nclick Canvas/header/claimPopUp/claimBtn");
        Assert.True(h.Until(() => Text(h, room, "txtMsg") == C.TICKET_CLAIMED));
        Assert.Empty(EngineHost.Errors);
    }
}

public class RouletteARoundTests
{
    static readonly string[] Red = { "1", "3", "5", "7", "9", "12", "14", "16", "18", "19", "21", "23", "25", "27", "30", "32", "34", "36" };

    /// <summary>
    /// The server draws the seeded result; 100 on that number and 100 on RED go out at stop_betting; the wheel plays
    /// to the win dialog, which shows the server's win, as does the balance; the score card gains the number; reset
    /// starts the next round, where Repeat lays the bets again; reopened, the game shows the result in its history.
    /// </summary>
    [Theory]
    [InlineData("RT5", 38)]
    [InlineData("RT6", 37)]
    [InlineData("RT7", 37)]
    public void RoundPaysWhatTheServerComputed(string room, int pockets)
    {
        string lucky = new System.Random(5).Next(pockets).ToString(), shown = lucky == "37" ? "00" : lucky;
        int win = 3600 + (Red.Contains(lucky) ? 200 : 0);
        Environment.SetEnvironmentVariable("INPUT_TYPE", room == "RT5" ? "CHIPS" : "CAMERA");
        using var h = new Harness(20, "1.0", "--seed", "5");
        h.Login("player1");
        h.Open(room);
        string scene = room == "RT5" ? "GameR1/" : "GameR6/";
        Assert.True(h.Until(() => h.Screen.Contains(C.PLACE_YOUR_CHIPS)));
        h.Run($"click Canvas/{scene}Chips/Chip100\nclick Canvas/{scene}Table/Cell{lucky}/{lucky}\nclick Canvas/{scene}Table/RED");
        var dialog = h.Find($"Canvas/{scene}winDialog");
        Assert.True(h.Until(() => dialog.activeSelf, 30));
        Assert.Equal(win.ToString(), h.Find($"Canvas/{scene}winDialog/winTxt").GetComponent<Text>().text);
        Assert.True(h.Until(() => h.Find($"Canvas/{scene}balanceTxt").GetComponent<Text>().text == (9800 + win).ToString("F"), 10));
        Assert.True(h.Until(() => h.Find($"Canvas/{scene}ScoreCard/Row0/Number").GetComponent<Text>().text == shown, 10));
        Assert.Equal("100002", h.Find($"Canvas/{scene}txtRoomID").GetComponent<Text>().text);
        // Repeat lays the bets sent at the stop again in the new round
        Assert.True(h.Until(() => h.Find($"Canvas/{scene}repeatBtn").GetComponent<Button>().interactable, 15));
        h.Run($"click Canvas/{scene}repeatBtn");
        Assert.Equal("200", h.Find($"Canvas/{scene}txtInPlay").GetComponent<Text>().text);
        h.Run("click Canvas/header/closeGameBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY, 5));
        h.Open(room);
        Assert.True(h.Until(() => h.Find($"Canvas/{scene}ScoreCard/Row0/Number")?.GetComponent<Text>().text == shown));
        Assert.Empty(EngineHost.Errors);
    }
}
