using System;
using System.Linq;
using System.Text.RegularExpressions;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using C = AmericanRoulette.Constants_RT;

/// <summary>
/// AmericanRoulette (room RT5, scene GameR1) and EuropeanRoulette2 (room RT6, scene GameR6), from their lobby icons. A
/// seat click bets the chosen chip when the terminal's input is CHIPS (American) or CAMERA (European), the setting
/// INPUT_TYPE; else it opens the seat's amount field, which takes the typed amount only under KEYBOARD.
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
    static string Text(Harness h, string room, string field) =>
        ((Text)UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().First(m => m is GameUtil.GameCentre).GetType().GetField(field).GetValue(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().First(m => m is GameUtil.GameCentre))).text;

    [Theory]
    [InlineData("RT5")]
    [InlineData("RT6")]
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
}

public class RouletteARoundTests
{
    static readonly string[] Red = { "1", "3", "5", "7", "9", "12", "14", "16", "18", "19", "21", "23", "25", "27", "30", "32", "34", "36" };

    /// <summary>
    /// The server draws the seeded result; 100 on that number and 100 on RED go out at stop_betting; the wheel plays
    /// to the win dialog, which shows the server's win, as does the balance; the score card gains the number; reset
    /// starts the next round; reopened, the game shows the result in its history.
    /// </summary>
    [Theory]
    [InlineData("RT5", 38)]
    [InlineData("RT6", 37)]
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
        h.Run("click Canvas/header/closeGameBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY, 5));
        h.Open(room);
        Assert.True(h.Until(() => h.Find($"Canvas/{scene}ScoreCard/Row0/Number")?.GetComponent<Text>().text == shown));
        Assert.Empty(EngineHost.Errors);
    }
}
