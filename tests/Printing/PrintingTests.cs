using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aptitude;
using UnityEngine;
using Xunit;

/// <summary>
/// A printer terminal (printer1) whose saved settings print tickets, claims and cancels: each job prints its tickets
/// through PrintJob into the printer's folder. JJ1 for saving, claiming and cancelling (in the lobby's info panel);
/// RT4 (GameR2) for claiming all, which only GameR2 and GameR4 offer (their Take button).
/// </summary>
public class PrintingTests : System.IDisposable
{
    readonly Harness h = new Harness(roundSecs: 12);
    JJ1.GameJJ game;

    public void Dispose() => h.Dispose();

    void Open(string room = "JJ1")
    {
        Harness.PrintEveryTicket();
        h.Login("printer1");
        h.Open(room);
        game = Object.FindObjectOfType<JJ1.GameJJ>();
        if (game == null) return;
        // the scene's setting: the game shows the lobby's info panel
        game.infoPanelType = GameUtil.InfoPanelType.COMMON;
    }

    string[] Printed => Directory.Exists(h.Tickets) ? Directory.GetFiles(h.Tickets).OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];

    InfoPanel Panel => UIManager.Instance.infoPanelContainer.printerPanel;

    // 10 on seat 00, then Bet: the ticket's id
    string SaveTicket()
    {
        Assert.True(h.Until(() => game.gameTime >= 10, 20));
        h.Run("click Canvas/GameJJ/betChipsController/Chip10\nclick Canvas/GameJJ/betBtnContainer/00\nclick Canvas/GameJJ/betBtn");
        Assert.True(h.Until(() => h.Screen.Contains("YOUR BET PLACED WITH ID: ")));
        return Regex.Match(h.Screen, "YOUR BET PLACED WITH ID: (\\d+)").Groups[1].Value;
    }

    // info, the ticket list, the ticket's row
    void SelectRow(string ticket)
    {
        h.Run("click Canvas/GameJJ/infoBtn\nclick Canvas/infoPanelContainer/printerPanel/historyBtn");
        Assert.True(h.Until(() => h.Find("Canvas/infoPanelContainer/printerPanel/gameHistoryCont/" + ticket + "R") != null));
        h.Run("click Canvas/infoPanelContainer/printerPanel/gameHistoryCont/" + ticket + "R");
    }

    [Fact]
    public void SavingATicketPrintsIt()
    {
        Open();
        string ticket = SaveTicket();
        Assert.Contains("9990", h.Screen);
        Assert.True(h.Until(() => Printed.Length == 1));
        Assert.Matches("BET TICKET\n.*\nTicket No : " + ticket + "\n(.*\n){3}GRP1 00 x 10\nTotal Points : 10\n$", Printed[0]);
    }

    [Fact]
    public void ClaimingATicketPrintsItWithResultAndWin()
    {
        Open();
        string ticket = SaveTicket();
        string round = GameController.Instance.spinID;
        // drawn, and the wheel has stopped: info is on again
        Assert.True(h.Until(() => GameController.Instance.spinID != round && game.infoBtn.interactable, 25));
        SelectRow(ticket);
        h.Run("click Canvas/infoPanelContainer/printerPanel/claimBtn");
        Assert.True(h.Until(() => Printed.Length == 2));
        Assert.Equal("CLAIM SUCCESSFULL", Panel.statusTxt.text);
        var drawn = GameController.Instance.gameHistory.Single();
        Assert.Matches("CLAIMED TICKET\n(.*\n)*Ticket No : " + ticket + "\n(.*\n)*Result : " + drawn.luckyNo + "\nWin Points : " + drawn.winChips + "\n$", Printed[1]);
    }

    [Fact]
    public void CancellingATicketPrintsItAndGivesThePointsBack()
    {
        Open();
        string ticket = SaveTicket();
        SelectRow(ticket);
        h.Run("click Canvas/infoPanelContainer/printerPanel/cancelBtn");
        Assert.True(h.Until(() => Printed.Length == 2));
        Assert.Equal("CANCELLED TICKET", Panel.statusTxt.text);
        Assert.Contains("10000", h.Screen);
        Assert.Matches("CANCELLED TICKET\n(.*\n)*Ticket No : " + ticket + "\n(.*\n)*Returned Points : 10\n$", Printed[1]);
    }

    [Fact]
    public void ClaimingAllPrintsEachWonTicket()
    {
        Open("RT4");
        var table = Object.FindObjectOfType<RT2.GameR2>();
        Assert.True(h.Until(() => table.gameTimeR >= 10, 20));
        // two tickets that win whatever is drawn: 0, red and black
        string bets = "click Canvas/GameR2/buttonContainer/cell0/0\nclick Canvas/GameR2/buttonContainer/RED\nclick Canvas/GameR2/buttonContainer/BLACK\nclick Canvas/GameR2/betBtn";
        h.Run("click Canvas/GameR2/betChipsController/Chip10\n" + bets + "\n" + bets);
        Assert.True(h.Until(() => Printed.Length == 2));
        // drawn: the server offers to take the won tickets; the ticket list (info) is loaded, then Take
        Assert.True(h.Until(() => table.takeBtn.interactable && table.infoBtn.interactable, 25));
        h.Run("click Canvas/GameR2/infoBtn");
        Assert.True(h.Until(() => GameController.Instance.gameHistory.Count == 2));
        h.Run("click Canvas/GameR2/takeBtn");
        Assert.True(h.Until(() => Printed.Length == 4));
        Assert.Contains("ALL TICKETS CLAIMED", h.Screen);
        Assert.All(Printed.Skip(2), t => Assert.Matches("CLAIMED TICKET\nTicket [12]\n(.*\n)*Total Points : 30\nResult : [0-9]+\nWin Points : [1-9]", t));
        Assert.Equal(new[] { "Ticket 1", "Ticket 2" }, Printed.Skip(2).Select(t => t.Split('\n')[2]).OrderBy(x => x));
    }
}
