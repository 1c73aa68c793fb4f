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
        h = new Harness(roundSecs: 12);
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
        Click("betChipsController/chip5000", Seat("5"), Seat("5"));
        Assert.Equal(Constants_RT3.MAX_LIMIT_REACHED, Text("txtMsg"));
        Click(Seat("6"), Seat("7"));
        Assert.Equal(Constants_RT3.NOT_ENOUGH_POINTS, Text("txtMsg"));
        Assert.Equal("0", Text("balanceTxt"));
        Assert.Equal("10000", Text("txtInPlay"));
        Click("clearBtn");
        Assert.Equal("10000", Text("balanceTxt"));
        Assert.Equal("0", Text("txtInPlay"));

        // zero(s), red and black, doubled: every result wins
        string[] zeros = room == "RT4" ? new[] { "0" } : new[] { "0", "37" };
        Click(new[] { "betChipsController/chip10" }.Concat(zeros.Select(Seat)).Concat(new[] { "buttonContainer/RED", "buttonContainer/BLACK", "doubleBtn" }).ToArray());
        int played = 20 * (zeros.Length + 2);
        Assert.Equal(played.ToString(), Text("txtInPlay"));
        Assert.True(h.Until(() => Text("winDialog/winTxt") is string w && w != "", 25));
        string lucky = Last();
        Assert.Matches("^[0-9]+$", lucky);
        int win = lucky == "0" || lucky == "00" ? 720 : 40;
        Assert.Equal(win.ToString(), Text("winDialog/winTxt"));
        Assert.Equal((10000 - played + win).ToString(), Text("balanceTxt"));
        Assert.NotEqual(round, Text("txtRoomID"));

        // back to the lobby, and in again: the result is in the history
        Click("exitBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY));
        Open(room, scene, timer, 0);
        Assert.True(h.Until(() => Last() == lucky));
    }

    [Theory, MemberData(nameof(Tables))]
    public void PrinterTicketsCancelReportAndClaim(string room, string scene, string timer)
    {
        h = new Harness(roundSecs: 10);
        h.Login("printer1");
        Open(room, scene, timer, 9);
        string[] zeros = room == "RT4" ? new[] { "0" } : new[] { "0", "37" };
        int played = 10 * (zeros.Length + 2);
        Click(new[] { "betChipsController/chip10" }.Concat(zeros.Select(Seat)).Concat(new[] { "buttonContainer/RED", "buttonContainer/BLACK", "betBtn" }).ToArray());
        string won = Ticket();
        // the same bets again, on a second ticket
        Click("repeatBtn");
        Assert.Equal(played.ToString(), Text("txtInPlay"));
        Click("betBtn");
        string lost = Ticket(won);
        Assert.Equal((10000 - 2 * played).ToString(), Text("balanceTxt"));
        Assert.Equal("0", Text("txtInPlay"));

        // the tickets, from the server's history; the second one cancelled
        string list = "infoPanel/" + (scene == "GameR5" ? "gameHistoryCont/" : "gameHistoryContants/");
        Click(scene == "GameR5" ? "infoBtn\nclick " + g + "gameHistoryPanel/ticketsBtn" : "infoBtn");
        Assert.True(h.Until(() => Text(list + lost + "R/ticketIDTxt") == lost && Text(list + won + "R/playTxt") == played.ToString()));
        Click(list + lost + "R", "infoPanel/cancelBtn");
        Assert.True(h.Until(() => Text("txtMsg") == Constants_RT3.TICKET_CANCELED));
        Assert.Equal((10000 - played).ToString(), Text("balanceTxt"));

        // today's sales report, then from yesterday on
        Click("infoPanel/reportBtn");
        Assert.True(h.Until(() => Text("infoPanel/report/bet") == played + ".00"));
        Click("infoPanel/report/gameHistory0/prevBtn", "infoPanel/report/reportViewBtn");
        Assert.Equal(System.DateTime.Today.AddDays(-1).ToString("dd-MM-yyyy"), Text("infoPanel/report/gameHistory0/dateTxt"));
        Assert.True(h.Until(() => h.Find(g + "infoPanel/report/reportViewBtn").GetComponent<Button>().interactable));
        Assert.Equal(played + ".00", Text("infoPanel/report/bet"));

        // drawn, the won ticket is claimed: all at once with Take where the game has it, else from the list
        string round = Text("txtRoomID");
        Assert.True(h.Until(() => Text("txtRoomID") != round, 15));
        if (scene == "GameR5")
        {
            // the round's end closed the panel
            Assert.True(h.Until(() => h.Find(g + "infoBtn").GetComponent<Button>().interactable));
            Click("infoBtn", "gameHistoryPanel/ticketsBtn");
            Assert.True(h.Until(() => Text(list + won + "R/resultTxt") != ""));
            Click(list + won + "R", "infoPanel/claimBtn");
        }
        else
        {
            Assert.True(h.Until(() => h.Find(g + "takeBtn").GetComponent<Button>().interactable));
            Click("takeBtn");
        }
        Assert.True(h.Until(() => Text("txtMsg") == (scene == "GameR5" ? Constants_RT3.TICKET_CLAIMED : Constants_RT3.ALL_TICKETS_CLAIMED)));
        string lucky = null;
        Assert.True(h.Until(() => (lucky = Last()) != ""));
        Assert.Equal((10000 - played + (lucky == "0" || lucky == "00" ? 360 : 20)).ToString(), Text("balanceTxt"));
    }

    // the number of the ticket saved next (after the one given), as the game shows it
    string Ticket(string after = null)
    {
        Assert.True(h.Until(() => Text("txtMsg").StartsWith(Constants_RT3.TICKET_SAVED) && Text("txtMsg") != Constants_RT3.TICKET_SAVED + after));
        return Text("txtMsg").Substring(Constants_RT3.TICKET_SAVED.Length);
    }
}
