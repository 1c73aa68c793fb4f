using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LctTests
{
    static string Text(Harness h, string path) => h.Find(path).GetComponent<Text>().text;

    // the lucky the server draws first with --seed 7, as the room's game draws it
    static string FirstLucky(string room)
    {
        var r = new System.Random(7);
        return room switch
        {
            "STW10" => (r.Next(10) + 1).ToString(),
            "SC1" => new Func<int, string>(i => i / 4 + "" + i % 4)(r.Next(16)),
            _ => r.Next(10).ToString(),
        };
    }

    /// <summary>Opens the room from the lobby and waits for the server's init: the round number shows.</summary>
    static void Enter(Harness h, string room, string scene)
    {
        h.Open(room);
        var id = h.Find("Canvas/" + scene + (scene.StartsWith("GameLC") ? "/txtRoomID" : "/roomIDTxt")).GetComponent<Text>();
        Assert.True(h.Until(() => id.text != string.Empty, 5));
    }

    [Theory]
    [InlineData("STW10", "GameLC10", "evenButton", "oddButton", "Balance", 100, 90)]
    [InlineData("STW12_2", "RK1", "evenBtn", "oddBtn", "balanceTxt", 100, 90)]
    [InlineData("TSTW2", "GameSTW2", "evenBtn", "oddBtn", "balanceTxt", 100, 90)]
    [InlineData("SC1", "GameSC", "Row0\nclick Canvas/GameSC/Row1\nclick Canvas/GameSC/Row2", "Row3", "balanceTxt", 160, 150)]
    public void RoundSendsTheBetsSpinsAndShowsTheServersWin(string room, string scene, string first, string second, string balance, int stake, int win)
    {
        // 16 s: the client's first lag check (4 s after joining) takes its second off well before its own close at 5,
        // and the next round still has its betting seconds after the spin and the result (RK1's take 7)
        using var h = new Harness(16, "1.0", "--seed", "7");
        h.Login("player1");
        Enter(h, room, scene);
        string g = "Canvas/" + scene + "/", round = Aptitude.GameController.Instance.spinID;
        h.Run("click " + g + first + "\nclick " + g + second);
        Assert.Equal((10000 - stake).ToString(), Text(h, g + balance));
        var winTxt = h.Find(g + "winDialog/winTxt").GetComponent<Text>();
        Assert.True(h.Until(() => winTxt.text != string.Empty, 25));
        Assert.Equal(win.ToString(), winTxt.text);
        Assert.Equal((10000 - stake + win).ToString(), Text(h, "Canvas/header/balChipTxt0"));
        string His(int i) => h.Find(g + "scoreCard/His" + i).transform.GetChild(0).GetComponent<Text>().text;
        Assert.Equal(FirstLucky(room), His(0));
        // the reset starts the next round: its number shows
        Assert.True(h.Until(() => Text(h, g + (scene.StartsWith("GameLC") ? "txtRoomID" : "roomIDTxt")) == Aptitude.GameController.Instance.spinID && Aptitude.GameController.Instance.spinID != round, 10));
        // Repeat lays the bets sent at the stop again (LCT's and STW2's Repeat lays seats only, not these even and odd)
        if (room == "SC1" || room == "STW12_2")
        {
            var repeat = h.Find(g + "repeatBtn").GetComponent<Button>();
            Assert.True(h.Until(() => repeat.interactable, 10));
            EngineHost.Click(repeat.gameObject);
            Assert.Equal(stake.ToString(), Text(h, g + "inplayTxt"));
        }
        // back in the lobby and in again: init brings the result history
        // (the header's close button is off from the last seconds of a round until the next round starts)
        var exit = h.Find(room == "TSTW2" ? g + "exitBtn" : "Canvas/header/closeGameBtn").GetComponent<Button>();
        Assert.True(h.Until(() => exit.interactable, 10));
        EngineHost.Click(exit.gameObject);
        Assert.True(h.Until(() => Aptitude.UIManager.Instance.lobbyState == Aptitude.LobbyState.LOBBY, 5));
        Enter(h, room, scene);
        Assert.Equal(FirstLucky(room), His(1) == string.Empty ? His(0) : His(1));
        Assert.Empty(EngineHost.Errors);
    }

    // the stake a seat shows: LCT's in child 1's child 0, RK1's and STW2's in child 0's child 1, SC1's on its chip label
    static string Stake(Harness h, string seat)
    {
        var t = h.Find(seat).transform;
        return (seat.Contains("GameLC") ? t.GetChild(1).GetChild(0) : seat.Contains("GameSC") ? t.GetChild(t.childCount - 1).GetChild(0) : t.GetChild(0).GetChild(1)).GetComponent<Text>().text;
    }

    /// <summary>
    /// An admin's transfer (the server tells the game) lifts the balance past a seat's limit of 10000: the seat that
    /// holds 9000 or more refuses its second 1000 with the game's message.
    /// </summary>
    static void OverLimit(Harness h, string seat)
    {
        using var c = new System.Net.Http.HttpClient();
        c.GetStringAsync("http://127.0.0.1:" + Settings.server.Split(':')[1] + "/admin/points?cmd=transfer_points&user=player1&points=10000").Wait();
        Assert.True(h.Until(() => h.Screen.Contains("Rs.10000 has been added to your balance."), 5));
        h.Run($"click {seat}\nclick {seat}");
        Assert.Contains(STW2.Constants_STW.MAX_LIMIT_REACHED, h.Screen);
    }

    // a chip of 50 twice on the seat, the second taken back with a right click
    static void TwoChipsOneTakenBack(Harness h, string g, string seat)
    {
        h.Run($"click {g}betChipsController/Chip50\nclick {seat}\nclick {seat}");
        Assert.Equal("100", Stake(h, seat));
        h.Run($"rclick {seat}");
        Assert.Equal("50", Stake(h, seat));
    }

    // clear gives all back, four random seats take 50 each, the tenth 1000 on the seat finds no points, then the limit
    static void ClearRandomOverBalanceOverLimit(Harness h, string g, string seat, string inPlay, string balance)
    {
        h.Run($"click {g}clearBtn");
        Assert.Equal("0", Text(h, g + inPlay));
        Assert.Equal("10000", Text(h, g + balance));
        h.Run($"click {g}Random4");
        Assert.Equal("200", Text(h, g + inPlay));
        h.Run($"click {g}betChipsController/Chip1000" + string.Concat(Enumerable.Repeat($"\nclick {seat}", 10)));
        Assert.Equal("9200", Text(h, g + inPlay));
        Assert.Contains("NOT ENOUGH POINTS", h.Screen);
        OverLimit(h, seat);
    }

    [Fact]
    public void LctBetsSeatsRowsColoursRandomUndoDoubleClearAndRefusesOverBalanceOrLimit()
    {
        using var h = new Harness(20);
        h.Login("player1");
        Enter(h, "STW10", "GameLC10");
        string g = "Canvas/GameLC10/", seat = g + "betButtonContainer/3";
        TwoChipsOneTakenBack(h, g, seat);
        Assert.Equal("50", Text(h, g + "txtInPlay"));
        h.Run($"click {g}redButton\nclick {g}R1");  // red 1,2,5,6,9; row 1,4,7,10
        Assert.Equal("500", Text(h, g + "txtInPlay"));
        Assert.Equal("100", Stake(h, g + "betButtonContainer/1"));
        h.Run($"click {g}doubleUpBtn");
        Assert.Equal("1000", Text(h, g + "txtInPlay"));
        Assert.Equal("9000", Text(h, g + "Balance"));
        ClearRandomOverBalanceOverLimit(h, g, seat, "txtInPlay", "Balance");
        // the next round: a chip placed as betting reopens stays on past the last result's end
        string round = Aptitude.GameController.Instance.spinID;
        Assert.True(h.Until(() => Aptitude.GameController.Instance.spinID != round && Text(h, g + "txtMsg") == LCT.Constants_LCT.PLACE_YOUR_CHIPS, 40));
        h.Run($"click {g}betChipsController/Chip50\nclick {seat}\nwait 2.5");
        Assert.Equal("50", Text(h, g + "txtInPlay"));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("TSTW2", "GameSTW2")]
    [InlineData("STW12_2", "RK1")]
    public void WheelBetsSeatsEvenOddRandomUndoDoubleClearAndRefusesOverBalanceOrLimit(string room, string scene)
    {
        using var h = new Harness(20);
        h.Login("player1");
        Enter(h, room, scene);
        string g = "Canvas/" + scene + "/", seat = g + "singleBtnContainer/3";
        TwoChipsOneTakenBack(h, g, seat);
        h.Run($"click {g}evenBtn");
        Assert.Equal("300", Text(h, g + "inplayTxt"));
        if (room == "TSTW2")
        {
            // STW2 takes back the seat touched last
            h.Run($"click {g}CancelSpecificBet");
            Assert.Equal("250", Text(h, g + "inplayTxt"));
            h.Run($"click {seat}");
        }
        h.Run($"click {g}doubleBtn");
        Assert.Equal("600", Text(h, g + "inplayTxt"));
        Assert.Equal("9400", Text(h, g + "balanceTxt"));
        ClearRandomOverBalanceOverLimit(h, g, seat, "inplayTxt", "balanceTxt");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ScBetsSeatsRowsColumnsRandomUndoDoubleClearAndRefusesOverBalanceOrLimit()
    {
        using var h = new Harness(20);
        h.Login("player1");
        Enter(h, "SC1", "GameSC");
        string g = "Canvas/GameSC/", seat = g + "betBtnContainer/13";
        TwoChipsOneTakenBack(h, g, seat);
        h.Run($"click {g}Row1\nclick {g}Col2");  // 01 11 21 31, 20 21 22 23
        Assert.Equal("450", Text(h, g + "inplayTxt"));
        Assert.Equal("100", Stake(h, g + "betBtnContainer/21"));
        h.Run($"click {g}doubleBtn");
        Assert.Equal("900", Text(h, g + "inplayTxt"));
        Assert.Equal("9100", Text(h, g + "balanceTxt"));
        ClearRandomOverBalanceOverLimit(h, g, seat, "inplayTxt", "balanceTxt");
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Printer terminal whose saved settings print tickets, claims and cancels: the Bet button saves a ticket (printed,
    /// its number shown), the game's info panel lists it from the server's history; Repeat and Bet save a second
    /// ticket; through the game's info panel the first's claim is refused before the draw, the second is cancelled,
    /// and the first is claimed once drawn. The server answers each.
    /// </summary>
    [Theory]
    [InlineData("STW10", "GameLC10", "betButtonContainer/3", "betButton")]
    [InlineData("STW12_2", "RK1", "singleBtnContainer/3", "betBtn")]
    [InlineData("TSTW2", "GameSTW2", "singleBtnContainer/3", "betBtn")]
    [InlineData("SC1", "GameSC", "betBtnContainer/13", "betBtn")]
    public void PrinterSavesRepeatsCancelsAndClaimsTickets(string room, string scene, string seat, string bet)
    {
        using var h = new Harness(20);
        Harness.PrintEveryTicket();
        h.Login("printer1");
        Enter(h, room, scene);
        string g = "Canvas/" + scene + "/", saved = STW2.Constants_STW.TICKET_SAVED, round = Aptitude.GameController.Instance.spinID;
        string[] Printed() => Directory.Exists(h.Tickets) ? Directory.GetFiles(h.Tickets).OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];
        string Save(string before)
        {
            h.Run($"click {g}{bet}");
            Assert.True(h.Until(() => h.Screen.Split('\n').Any(l => l.StartsWith(saved) && l != before), 5));
            return h.Screen.Split('\n').First(l => l.StartsWith(saved) && l != before).Substring(saved.Length);
        }
        h.Run($"click {g}betChipsController/Chip500\nclick {g}{seat}");
        string ticket = Save(null);
        Assert.Equal("9500", Text(h, "Canvas/header/balChipTxt0"));
        Assert.True(h.Until(() => Printed().Length == 1, 5));
        Assert.Contains("Ticket No : " + ticket, Printed()[0]);

        h.Run($"click {g}infoBtn");
        Assert.True(h.Find(g + "infoPanel/rulesCont").activeInHierarchy);
        h.Run($"click {g}infoPanel/historyBtn");
        var rows = h.Find(g + "infoPanel/historyContent").transform;
        Assert.True(h.Until(() => rows.Cast<Transform>().Any(r => r.GetComponent<Text>().text.Contains("  " + ticket + "  ")), 5));

        // the saved board repeated, saved again
        bool lc = scene.StartsWith("GameLC");
        h.Run($"click {g}{(lc ? "rebetBtn" : "repeatBtn")}");
        Assert.Equal("500", Text(h, g + (lc ? "txtInPlay" : "inplayTxt")));
        string second = Save(saved + ticket);
        Assert.Equal("9000", Text(h, "Canvas/header/balChipTxt0"));

        // the game's own info panel claims and cancels the ticket of the row picked
        string panel = g + "infoPanel/";
        void Pick(string id, string button, string answer)
        {
            // the game's info button opens the panel once the round lets it
            Assert.True(h.Until(() => h.Find(g + "infoBtn").GetComponent<Button>().interactable, 20));
            h.Run($"click {g}infoBtn");
            h.Run($"click {panel}historyBtn");
            Assert.True(h.Until(() => h.Find(panel + "historyContent/" + id + "R") != null, 5));
            h.Run($"click {panel}historyContent/{id}R\nclick {panel}{button}");
            Assert.True(h.Until(() => h.Screen.Contains(answer), 5));
        }
        // not drawn yet: the claim is refused
        Pick(ticket, "claimBtn", STW2.Constants_STW.INVALID_CLAIM);
        Pick(second, "cancelBtn", STW2.Constants_STW.TICKET_CANCELED);
        Assert.Equal("9500", Text(h, "Canvas/header/balChipTxt0"));
        Assert.True(h.Until(() => Printed().Length == 3, 5));
        Assert.Matches("CANCELLED TICKET\n(.*\n)*Ticket No : " + second + "\n", Printed()[2]);

        // drawn: the first ticket is claimed, paid its win (the row's sixth field) and printed
        Assert.True(h.Until(() => Aptitude.GameController.Instance.spinID != round, 25));
        Pick(ticket, "claimBtn", STW2.Constants_STW.TICKET_CLAIMED);
        string won = h.Find(panel + "historyContent/" + ticket + "R").GetComponent<Text>().text.Split("  ")[5];
        Assert.Equal(9500 + int.Parse(won) + "", Text(h, "Canvas/header/balChipTxt0"));
        Assert.True(h.Until(() => Printed().Length == 4, 5));
        Assert.Matches("CLAIMED TICKET\n(.*\n)*Ticket No : " + ticket + "\n", Printed()[3]);
        Assert.Empty(EngineHost.Errors);
    }

    static AudioSource Sound(Harness h, string scene)
    {
        var g = h.Find("Canvas/" + scene);
        return (g.GetComponent<STW2.AudioManager_STW>()?.wheelSpinSound) ?? g.GetComponent<SC1.AudioManager_SC>().wheelSpinSound;
    }

    /// <summary>
    /// Init shows the balance, the round's timer and number; the game's sound follows the lobby's mute setting; the
    /// header's close button (STW2: its own exit button) returns to the lobby.
    /// </summary>
    [Theory]
    [InlineData("STW10", "GameLC10", "Balance", "txtTimer", "txtRoomID")]
    [InlineData("STW12", "GameLC12_1", "Balance", "txtTimer", "txtRoomID")]
    [InlineData("STW12_2", "RK1", "balanceTxt", "timerTxt", "roomIDTxt")]
    [InlineData("SC1", "GameSC", "balanceTxt", "timerTxt", "roomIDTxt")]
    [InlineData("TSTW2", "GameSTW2", "balanceTxt", "timerTxt", "roomIDTxt")]
    [InlineData("STW1", "GameSTW", "balanceTxt", "timerTxt", "roomIDTxt")]
    public void OpensWithBalanceTimerAndRoundFollowsMuteAndExits(string room, string scene, string balance, string timer, string round)
    {
        using var h = new Harness(20);
        h.Login("player1");
        Enter(h, room, scene);
        string g = "Canvas/" + scene + "/";
        Assert.Equal("10000", Text(h, g + balance));
        Assert.InRange(int.Parse(Text(h, g + timer).Replace(":", "")), 10, 20);
        Assert.Equal(Aptitude.GameController.Instance.spinID, Text(h, g + round));
        bool muted = Sound(h, scene).mute;
        h.Run("click " + (room == "TSTW2" ? g + "exitBtn" : "Canvas/header/closeGameBtn"));
        Assert.True(h.Until(() => Aptitude.UIManager.Instance.lobbyState == Aptitude.LobbyState.LOBBY, 5));
        h.Run("click Canvas/settingsBtn\nclick Canvas/settingsPanel/muteBtn\nclick Canvas/settingsPanel/closeBtn");
        Enter(h, room, scene);
        Assert.Equal(!muted, Sound(h, scene).mute);
        Assert.Empty(EngineHost.Errors);
    }
}
