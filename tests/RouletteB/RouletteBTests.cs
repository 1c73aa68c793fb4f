using System.Linq;
using Aptitude;
using RT3;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The roulette tables GameR2 (room RT4), GameR4 (RT3) and GameR5 (RT2), played from their lobby icons.
/// </summary>
public class RouletteBTests : System.IDisposable
{
    // room, scene, the timer's text object
    public static TheoryData<string, string, string> Tables => new()
    {
        { "RT4", "GameR2", "TimerTxt" },
        { "RT3", "GameR4", "TimerTxt" },
        { "RT2", "GameR5", "timerTxt" },
    };

    // the last result on the score card
    string Last() => Text(g == "Canvas/GameR2/" ? "scoreCard/slot0/GameObject/GameObject" : "scoreCard/slot0/GameObject");

    Harness h;
    string g;

    public void Dispose() => h?.Dispose();

    string Text(string path) => h.Find(g + path)?.GetComponent<Text>().text;
    int Int(string path) => int.TryParse(Text(path), out int n) ? n : -1;

    // opens the room and waits until betting is open with at least secs left
    void Open(string room, string scene, string timer, int secs)
    {
        g = "Canvas/" + scene + "/";
        h.Open(room);
        Assert.True(h.Until(() => Int(timer) >= secs, 20));
    }

    void Click(params string[] paths) => h.Run(string.Join("\n", paths.Select(p => "click " + g + p)));

    static string Seat(string n) => "buttonContainer/cell" + n + "/" + n;

    [Theory, MemberData(nameof(Tables))]
    public void BetsRoundResultAndHistory(string room, string scene, string timer)
    {
        h = new Harness(roundSecs: 20);
        h.Login("player1");
        // the lobby's mute (muteB: sound on) holds in the game
        h.Run("click Canvas/header/muteButton");
        if (UIManager.Instance.muteB) h.Run("click Canvas/header/muteButton");
        Open(room, scene, timer, 10);
        Assert.True(h.Find(g + "effectsAudioSource").GetComponent<AudioSource>().mute);
        Assert.Equal("10000", Text("balanceTxt"));
        Assert.Equal("0", Text("txtInPlay"));
        string round = Text("txtRoomID");
        Assert.Matches("^[0-9]+$", round);

        // a seat takes at most 5000, the balance at most what is left
        Click("betChipsController/Chip5000", Seat("5"), Seat("5"));
        Assert.Equal(Constants_RT3.MAX_LIMIT_REACHED, Text("txtMsg"));
        Click(Seat("6"), Seat("7"));
        Assert.Equal(Constants_RT3.NOT_ENOUGH_POINTS, Text("txtMsg"));
        Assert.Equal("0", Text("balanceTxt"));
        Assert.Equal("10000", Text("txtInPlay"));
        // GameR5 takes a seat's chips back with a right click
        if (scene == "GameR5")
        {
            h.Run("rclick " + g + Seat("6"));
            Assert.Equal("5000", Text("balanceTxt"));
            Assert.Equal("5000", Text("txtInPlay"));
        }
        Click("clearBtn");
        Assert.Equal("10000", Text("balanceTxt"));
        Assert.Equal("0", Text("txtInPlay"));
        // GameR2 and GameR4 take back a seat's or a spot's last stake with a right click
        if (scene != "GameR5")
        {
            Click("betChipsController/Chip10", Seat("8"), Seat("8"), "buttonContainer/RED");
            h.Run($"rclick {g}{Seat("8")}\nrclick {g}buttonContainer/RED");
            Assert.Equal(("10", "9990"), (Text("txtInPlay"), Text("balanceTxt")));
            Assert.Equal("10", Text("leftButtonContainer/ (8)/betChipPrefab(Clone)/chipTxt"));
            Assert.False(h.Find(g + "buttonContainer/REDCV").activeSelf);
            Click("clearBtn");
        }

        // zero(s), red and black, the columns and the dozens, doubled: every result wins
        string[] zeros = room == "RT4" ? new[] { "0" } : new[] { "0", "37" };
        string[] groups = { "RED", "BLACK", "C1", "C2", "C3", "R1", "R2", "R3" };
        Click(new[] { "betChipsController/Chip10" }.Concat(zeros.Select(Seat)).Concat(groups.Select(s => "buttonContainer/" + s)).Append("doubleBtn").ToArray());
        int played = 20 * (zeros.Length + groups.Length);
        Assert.Equal(played.ToString(), Text("txtInPlay"));
        Assert.True(h.Until(() => Text("winDialog/winTxt") is string w && w != "", 35));
        string lucky = Last();
        Assert.Matches("^[0-9]+$", lucky);
        int win = lucky == "0" || lucky == "00" ? 720 : 40 + 60 + 60;
        Assert.Equal(win.ToString(), Text("winDialog/winTxt"));
        Assert.Equal((10000 - played + win).ToString(), Text("balanceTxt"));
        Assert.NotEqual(round, Text("txtRoomID"));

        // GameR4 keeps the round's bets for Repeat
        if (scene == "GameR4")
        {
            Click("repeatBtn");
            Assert.Equal(played.ToString(), Text("txtInPlay"));
            Assert.Equal((10000 - 2 * played + win).ToString(), Text("balanceTxt"));
        }

        // the info panel: the rounds played here (GameR5) or the rules, then the day's report from the server
        Assert.True(h.Until(() => h.Find(g + "infoBtn").GetComponent<Button>().interactable));
        Click("infoBtn");
        if (scene == "GameR5")
        {
            string row = "gameHistoryPanel/gameHistoryCont/GameObject/GameObject/gameHistoryPrefab(Clone)/";
            Assert.Equal(played.ToString(), Text(row + "BetTxt"));
            Assert.Equal(win.ToString(), Text(row + "WonTxt"));
            Click("gameHistoryPanel/ticketsBtn");
        }
        else
        {
            Click("infoPanel/rulesBtn");
            Assert.True(h.Find(g + "infoPanel/rulesImg").activeInHierarchy);
            Assert.Equal("rulesPage", h.Find(g + "infoPanel/rulesImg").GetComponent<Image>().sprite.name);
        }
        Click("infoPanel/reportBtn");
        Assert.True(h.Until(() => Text("infoPanel/report/bet") == played + ".00"));
        Assert.Equal(win + ".00", Text("infoPanel/report/win"));
        Assert.Equal(win + ".00", Text("infoPanel/report/claim"));

        // back to the lobby, and in again: the result is in the history
        Click("exitBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY));
        Open(room, scene, timer, 0);
        Assert.True(h.Until(() => Last() == lucky));
    }

    [Theory, MemberData(nameof(Tables))]
    public void PrinterTicketsCancelReportAndClaim(string room, string scene, string timer)
    {
        h = new Harness(roundSecs: 14);
        h.Login("printer1");
        Open(room, scene, timer, 13);
        // auto claim on and off again, each answered by the server
        Click("autoClaimToggle");
        Assert.True(h.Until(() => Text("txtMsg") == "AUTO CLAIM ENABLED"));
        Click("autoClaimToggle");
        Assert.True(h.Until(() => Text("txtMsg") == "AUTO CLAIM DISABLED"));

        string[] zeros = room == "RT4" ? new[] { "0" } : new[] { "0", "37" };
        int played = 10 * (zeros.Length + 2);
        Click(new[] { "betChipsController/Chip10" }.Concat(zeros.Select(Seat)).Concat(new[] { "buttonContainer/RED", "buttonContainer/BLACK", "betBtn" }).ToArray());
        string won = Ticket();
        // the same bets again, on a second and a third ticket
        Click("repeatBtn");
        Assert.Equal(played.ToString(), Text("txtInPlay"));
        Click("betBtn");
        string lost = Ticket(won);
        Click("repeatBtn", "betBtn");
        string won2 = Ticket(lost);
        Assert.Equal((10000 - 3 * played).ToString(), Text("balanceTxt"));
        Assert.Equal("0", Text("txtInPlay"));

        // the tickets, from the server's history; the second one cancelled
        string list = "infoPanel/" + (scene == "GameR5" ? "gameHistoryCont/" : "gameHistoryContants/");
        string[] info = scene == "GameR5" ? new[] { "infoBtn", "gameHistoryPanel/ticketsBtn" } : new[] { "infoBtn" };
        Click(info);
        Assert.True(h.Until(() => Text(list + won2 + "R/ticketIDTxt") == won2 && Text(list + won + "R/playTxt") == played.ToString()));
        Click(list + lost + "R", "infoPanel/cancelBtn");
        Assert.True(h.Until(() => Text("txtMsg") == Constants_RT3.TICKET_CANCELED));
        Assert.Equal((10000 - 2 * played).ToString(), Text("balanceTxt"));

        // today's sales report, then from yesterday on
        Click("infoPanel/reportBtn");
        Assert.True(h.Until(() => Text("infoPanel/report/bet") == 2 * played + ".00"));
        Click("infoPanel/report/gameHistory0/prevBtn", "infoPanel/report/reportViewBtn");
        Assert.Equal(System.DateTime.Today.AddDays(-1).ToString("dd-MM-yyyy"), Text("infoPanel/report/gameHistory0/dateTxt"));
        Assert.True(h.Until(() => h.Find(g + "infoPanel/report/reportViewBtn").GetComponent<Button>().interactable));
        Assert.Equal(2 * played + ".00", Text("infoPanel/report/bet"));

        // drawn (the round's end closed the panel), the first ticket is claimed from the list; where the game has
        // Take, it claims the third
        string round = Text("txtRoomID");
        Assert.True(h.Until(() => Text("txtRoomID") != round, 20));
        Assert.True(h.Until(() => h.Find(g + "infoBtn").GetComponent<Button>().interactable));
        Click(info);
        string lucky = null;
        Assert.True(h.Until(() => (lucky = Text(list + won + "R/resultTxt")) is string r && r != ""));
        int win = lucky == "0" || lucky == "37" ? 360 : 20;
        Click(list + won + "R", "infoPanel/claimBtn");
        Assert.True(h.Until(() => Text("txtMsg") == Constants_RT3.TICKET_CLAIMED));
        Assert.Equal((10000 - 2 * played + win).ToString(), Text("balanceTxt"));
        bool take = scene != "GameR5";
        if (take)
        {
            Assert.True(h.Until(() => h.Find(g + "takeBtn").GetComponent<Button>().interactable));
            Click("takeBtn");
            Assert.True(h.Until(() => Text("txtMsg") == Constants_RT3.ALL_TICKETS_CLAIMED));
            Assert.Equal((10000 - 2 * played + 2 * win).ToString(), Text("balanceTxt"));
        }

        // the report counts both drawn tickets' wins, claimed or not
        Click("infoPanel/reportBtn");
        Assert.True(h.Until(() => Text("infoPanel/report/win") == 2 * win + ".00"));
        Assert.Equal((take ? 2 * win : win) + ".00", Text("infoPanel/report/claim"));
        Assert.Equal((take ? 0 : win) + ".00", Text("infoPanel/report/unclaim"));
    }

    // the number of the ticket saved next (after the one given), as the game shows it
    string Ticket(string after = null)
    {
        Assert.True(h.Until(() => Text("txtMsg").StartsWith(Constants_RT3.TICKET_SAVED) && Text("txtMsg") != Constants_RT3.TICKET_SAVED + after));
        return Text("txtMsg").Substring(Constants_RT3.TICKET_SAVED.Length);
    }
}
