/*
 * Drives four card games through a Harness: each test logs in, opens a room from the lobby, clicks
 * UI paths, polls with Until and asserts on label text, and for FC1 also on the server's own
 * record. F and Rules bridge the games' different names and components, and Covering picks seats
 * so that one seat wins every draw. PlayRound and the ABRC1 test bet, wait for the draw and
 * payout, then hand off to NextRoundAndBackIn, which checks Repeat and the history after leaving
 * and re-entering. Every scenario starts from a 10000 balance and ends by asserting that
 * EngineHost.Errors is empty.
 */
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>AB1 (Double Chance), ABC1 and ABRC1 (Andar Bahar cards) and FC1 (card wheel), from the lobby icon.</summary>
public class CardsTests
{
    /// <summary>
    /// Reads a label by its scene path; every balance, in-play, timer and round assertion goes
    /// through it.
    /// </summary>
    static string Text(Harness h, string path) => h.Find(path).GetComponent<Text>().text;

    // ABC1 and ABRC1 name their texts and buttons their own way
    static string F(string g, string name) => !g.Contains("GameABC") ? name : name switch
    {
        "roomIDTxt" => "txtRoomID", "timerTxt" => "txtTimer", "inplayTxt" => "txtInPlay", "repeatBtn" => "rebetBtn", "doubleBtn" => "doubleUpBtn", _ => name
    };

    /// <summary>
    /// Tries the four game components in turn and returns the rules sprite of the first one found,
    /// so one call serves all four rooms.
    /// </summary>
    static Sprite Rules(GameObject g) => g.GetComponent<FC1.GameFC>()?.rulesPage ?? g.GetComponent<AB1.GameDC_AB>()?.rulesPage
        ?? g.GetComponent<ABC1.GameAB>()?.rulesPage ?? g.GetComponent<ABC_C.GameAB>().rulesPage;

    // seats covering every result the game draws, one winning seat a round
    static string[] Covering(string room) => room == "AB1" ? Enumerable.Range(0, 10).Select(i => "andarBetContainer/A" + i).ToArray()
        : room == "FC1" ? Enumerable.Range(0, 4).SelectMany(s => Enumerable.Range(0, 13).Select(r => "betBtnContainer/" + s + r)).ToArray()
        : Enumerable.Range(1, 13).Select(i => "Cards/" + i).ToArray();

    // an operator's action on the server: points added to a user's balance, told to his terminal
    static void Transfer(string user, int points) => new System.Net.Http.HttpClient().GetStringAsync(
        new System.Uri(new System.Uri(GameController.baseURL), "/admin/points?cmd=transfer_points&user=" + user + "&points=" + points)).Wait();

    // the reset opens the next round, where Repeat lays the bets sent at the stop again; back in the lobby and in
    // again, init brings the result to the history
    static void NextRoundAndBackIn(Harness h, string room, string round, string firstRound, string history, int child, int played)
    {
        // A local function, so each poll reads the history child afresh rather than a value
        // captured once.
        string Result() => h.Find(history).transform.GetChild(child).GetComponent<Text>().text;
        // All three must hold together: a new round label, a filled history entry and a usable
        // close button, which marks the reset as finished.
        Assert.True(h.Until(() => Text(h, round) != firstRound && Result() != string.Empty && h.Find("Canvas/header/closeGameBtn").GetComponent<Button>().interactable, 15));
        // The game prefix keeps everything up to the last slash, e.g. "Canvas/GameABC_C/txtRoomID"
        // gives "Canvas/GameABC_C/"; the result is kept for the check after re-entry.
        string result = Result(), game = round.Substring(0, round.LastIndexOf('/') + 1);
        // Both "Canvas/GameABC/" and "Canvas/GameABC_C/" contain "GameABC", so both rooms look up
        // rebetBtn here.
        var repeat = h.Find(game + F(game, "repeatBtn")).GetComponent<Button>();
        Assert.True(h.Until(() => repeat.interactable, 10));
        EngineHost.Click(repeat.gameObject);
        // In play must equal the first round's total stake, e.g. 650 for 13 spots at 50.
        Assert.True(h.Until(() => Text(h, game + F(game, "inplayTxt")) == played.ToString(), 5));
        h.Run("click Canvas/header/closeGameBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY, 10));
        h.Open(room);
        // A re-opened room starts a fresh view, so a matching result here comes from init rather
        // than from the earlier screen.
        Assert.True(h.Until(() => Result() == result, 5));
    }

    // a round with the seats covering every result: the one winning seat pays, as the server computed
    static void PlayRound(Harness h, string room, string game, string[] seats, int win, string history, string roomId, int child = 0)
    {
        h.Login("player1");
        h.Open(room);
        // init: the round number, the timer and the balance
        Assert.True(h.Until(() => Text(h, game + "/" + roomId) != string.Empty));
        // The first round number is kept so that NextRoundAndBackIn can tell when the next round
        // has opened.
        string round = Text(h, game + "/" + roomId);
        Assert.Equal("10000", Text(h, game + "/balanceTxt"));
        h.Run("click " + game + "/betChipsController/Chip50");
        // All seat clicks go in one Run, joined by newlines.
        h.Run(string.Join("\n", seats.Select(s => "click " + game + "/" + s)));
        // For example, AB1 has 10 seats, so 500 is played; ABC1 has 13, so 650.
        int played = 50 * seats.Length;
        // The stake leaves the balance at once on the terminal: 9500 for AB1, 9350 for ABC1.
        Assert.Equal((10000 - played).ToString(), Text(h, game + "/balanceTxt"));
        // A filled history entry is the sign that the draw has happened; it gets the longest
        // limit, 30.
        Assert.True(h.Until(() => h.Find(history).transform.GetChild(child).GetComponent<Text>().text != string.Empty, 30));
        // The payout lands after the draw: AB1 gives 9500 + 450 = 9950, ABC1 gives 9350 + 600 =
        // 9950.
        Assert.True(h.Until(() => Text(h, game + "/balanceTxt") == (10000 - played + win).ToString(), 10));
        Assert.Equal(win.ToString(), Text(h, game + "/winTxt"));
        // The round label's full path serves both as the thing to watch and as the source of the
        // game prefix.
        NextRoundAndBackIn(h, room, game + "/" + roomId, round, history, child, played);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AB1_AndarSeatsBetAndTheDrawnOnePays()
    {
        using var h = new Harness(roundSecs: 20);
        // Ten andar seats at 50 cover every draw, and the one winner pays 450, nine times its
        // chip.
        PlayRound(h, "AB1", "Canvas/GameDC_AB", Covering("AB1"), 450, "Canvas/GameDC_AB/scoreCard/His0", "roomIDTxt");
    }

    [Fact]
    public void ABC1_CardSpotsBetAndTheDealtCardPays()
    {
        using var h = new Harness(roundSecs: 20);
        // Thirteen card spots at 50; the winner pays 600, twelve times its chip, and the result
        // sits in history child 2.
        PlayRound(h, "ABC1", "Canvas/GameABC", Covering("ABC1"), 600, "Canvas/GameABC/His0", "txtRoomID", 2);
    }

    [Fact]
    public void ABRC1_HouseCardThenRoundTwoThenTheDealtCardPays()
    {
        using var h = new Harness(roundSecs: 20);
        var game = h.Find("Canvas/GameABC_C");
        h.Login("player1");
        h.Open("ABRC1");
        Assert.True(h.Until(() => h.Find("Canvas/GameABC_C/txtRoomID").GetComponent<Text>().text != string.Empty));
        string round = Text(h, "Canvas/GameABC_C/txtRoomID");
        // the server's house card is dealt and heads the house card history
        var ab = h.Find("Canvas/GameABC_C").GetComponent<ABC_C.GameAB>();
        // A digit from 0 to 3 followed by a number from 1 to 13, e.g. "312".
        Assert.Matches("^[0-3](1[0-3]|[1-9])$", ab.houseCard);
        Assert.True(ab.cardDealer.houseCard.gameObject.activeInHierarchy);
        Assert.NotNull(h.Find("Canvas/GameABC_C/scoreCard/House0").GetComponent<Image>().sprite);
        // Chip 50 on all 13 spots stakes 650, leaving 9350.
        h.Run("click Canvas/GameABC_C/Chips/Chip50\n" + string.Join("\n", Enumerable.Range(1, 13).Select(i => "click Canvas/GameABC_C/Cards/" + i)));
        Assert.Equal("9350", h.Find("Canvas/GameABC_C/balanceTxt").GetComponent<Text>().text);
        // half time: round one's cards are dealt and round two opens with the bets kept
        Assert.True(h.Until(() => ab.roundState == ABC_C.RoundState.ROUND2, 12));
        Assert.True(ab.cardDealer.andarCard.gameObject.activeSelf);
        Assert.True(h.Until(() => ab.round2.gameObject.activeSelf, 3));
        // Round two keeps round one's bets, so in play stays at 650.
        Assert.Equal("650", h.Find("Canvas/GameABC_C/txtInPlay").GetComponent<Text>().text);
        // 9350 plus the 600 win gives 9950.
        Assert.True(h.Until(() => h.Find("Canvas/GameABC_C/balanceTxt").GetComponent<Text>().text == "9950", 25));
        Assert.Contains("600", h.Screen);
        // The newest history entry holds a single letter, A or B, in child 1.
        Assert.Matches("^[AB]$", h.Find("Canvas/GameABC_C/scoreCard/His0").transform.GetChild(1).GetComponent<Text>().text);
        NextRoundAndBackIn(h, "ABRC1", "Canvas/GameABC_C/txtRoomID", round, "Canvas/GameABC_C/scoreCard/His0", 2, 650);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("FC1", "Canvas/GameFC/", "betChipsController/", "betBtnContainer/05", "betBtnContainer/212")]
    [InlineData("AB1", "Canvas/GameDC_AB/", "betChipsController/", "doubleBetContainer/47", "andarBetContainer/A3")]
    [InlineData("ABC1", "Canvas/GameABC/", "betChipsController/", "Cards/7", "Cards/13")]
    [InlineData("ABRC1", "Canvas/GameABC_C/", "Chips/", "Cards/7", "Cards/13")]
    public void ChipSeatDoubleOverBalanceOverLimitClearInfoMuteAndExit(string room, string g, string chips, string seat, string other)
    {
        using var h = new Harness(roundSecs: 30);
        h.Login("player1");
        h.Open(room);
        Assert.True(h.Until(() => Text(h, g + F(g, "roomIDTxt")) != string.Empty));
        Assert.Equal("10000", Text(h, g + "balanceTxt"));
        // With a 30-second round the timer must already read between 20 and 30 when init lands.
        Assert.InRange(int.Parse(Text(h, g + F(g, "timerTxt"))), 20, 30);
        string inPlay = g + F(g, "inplayTxt");
        // Five 1000 chips on one seat put 5000 in play.
        h.Run("click " + g + chips + "Chip1000\n" + string.Join("\n", Enumerable.Repeat("click " + g + seat, 5)));
        Assert.Equal("5000", Text(h, inPlay));
        // a right click takes the last chip back (ABC1's card spots are group bets, which have no undo)
        if (room != "ABC1")
        {
            // The right click removes one 1000 chip, giving 4000 in play and 6000 balance; the
            // next click restores 5000.
            h.Run("rclick " + g + seat);
            Assert.Equal("4000", Text(h, inPlay));
            Assert.Equal("6000", Text(h, g + "balanceTxt"));
            h.Run("click " + g + seat);
        }
        // Double turns 5000 into 10000 and takes the whole remaining 5000, leaving 0.
        h.Run("click " + g + F(g, "doubleBtn"));
        Assert.Equal("10000", Text(h, inPlay));
        Assert.Equal("0", Text(h, g + "balanceTxt"));
        // With a balance of 0, any further chip is refused with the top-up message.
        h.Run("click " + g + other);
        Assert.Contains("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", h.Screen);
        // the operator adds points: the seat holding 10000 takes no more (ABC1's card spots check no limit)
        Transfer("player1", 1000);
        // The transfer reaches the terminal without any click, lifting the balance from 0 to 1000.
        Assert.True(h.Until(() => Text(h, g + "balanceTxt") == "1000", 5));
        if (room != "ABC1")
        {
            h.Run("click " + g + seat);
            Assert.Contains("Maximum bet limit reached", h.Screen);
            Assert.Equal("10000", Text(h, inPlay));
        }
        // Clear returns the 10000 in play: 1000 + 10000 = 11000.
        h.Run("click " + g + "clearBtn");
        Assert.Equal("0", Text(h, inPlay));
        Assert.Equal("11000", Text(h, g + "balanceTxt"));
        // info shows the game's rules page
        h.Run("click " + g + "infoBtn");
        Assert.True(h.Find("Canvas/infoPanelContainer/normalPanel").activeInHierarchy);
        Assert.Equal(room, Text(h, "Canvas/infoPanelContainer/normalPanel/gameIDTxt"));
        // The path without its trailing slash is the game object itself, whose rules sprite must
        // be the very instance shown.
        Assert.Same(Rules(h.Find(g.TrimEnd('/'))), h.Find("Canvas/infoPanelContainer/normalPanel/rulesImg").GetComponent<Image>().sprite);
        // mute silences the game's sounds; the close button leaves the room for the lobby
        var sounds = Object.FindObjectsOfType<AudioSource>();
        Assert.NotEmpty(sounds);
        h.Run("click Canvas/header/muteButton");
        Assert.All(sounds, a => Assert.False(a.enabled));
        h.Run("click Canvas/header/closeGameBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FC1_RandomSeatsBetAndTheWheelPaysWhatTheServerRecorded()
    {
        using var h = new Harness(roundSecs: 20);
        h.Login("player1");
        h.Open("FC1");
        const string g = "Canvas/GameFC/";
        Assert.True(h.Until(() => Text(h, g + "roomIDTxt") != string.Empty));
        string round = Text(h, g + "roomIDTxt");
        // Random20 spreads 200 over 20 seats, 10 a seat.
        h.Run("click " + g + "Random20");
        Assert.Equal("200", Text(h, g + "inplayTxt"));
        Assert.Equal(20, h.Find("Canvas/GameFC").GetComponent<FC1.GameFC>().seatBetDict.Count);
        Assert.True(h.Until(() => h.Find(g + "scoreCard/His0").activeSelf, 35));
        // Takes the first record the server lists for player1 on FC1 as the round just played.
        var record = LitJson.JsonMapper.ToObject(new System.Net.Http.HttpClient().GetStringAsync(GameController.baseURL + "index?username=player1&gameName=FC1").Result)[0];
        string lucky = (string)record["luckyNo"];
        int win = (int)record["winChips"];
        Assert.Equal(200, (int)record["playedChips"]);
        // The first character of luckyNo is dropped, and the rest indexes CardValueI to get the
        // label the history should show.
        Assert.Equal(h.Find("Canvas/GameFC").GetComponent<FC1.GameFC>().CardValueI[int.Parse(lucky.Substring(1))], h.Find(g + "scoreCard/His0").transform.GetChild(1).GetComponent<Text>().text);
        // 9800 is 10000 less the 200 staked, plus whatever the server recorded as the win.
        Assert.True(h.Until(() => Text(h, g + "balanceTxt") == (9800 + win).ToString(), 5));
        // The win dialog is only checked when there was a win.
        if (win > 0) Assert.Equal(win.ToString(), Text(h, g + "winDialog/winTxt"));
        NextRoundAndBackIn(h, "FC1", g + "roomIDTxt", round, g + "scoreCard/His0", 1, 200);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("FC1", "Canvas/GameFC/", "betBtnContainer/05", "betChipsController/Chip100", "YOUR BET PLACED WITH ID: [1-9]")]
    [InlineData("AB1", "Canvas/GameDC_AB/", "doubleBetContainer/47", "betChipsController/Chip100", "YOUR BET PLACED WITH ID: [1-9]")]
    [InlineData("ABC1", "Canvas/GameABC/", "Cards/7", "betChipsController/Chip100", "YOUR BET PLACED WITH ID: [1-9]")]
    // ABC_C's own message names no ticket
    [InlineData("ABRC1", "Canvas/GameABC_C/", "Cards/7", "Chips/Chip100", "Your bet have been accepted")]
    public void PrinterBetButtonSavesTicketInfoShowsRulesAndListsItCancelAndRepeat(string room, string g, string seat, string chip, string saved)
    {
        // Printer terminals use the printer panel rather than the normal panel.
        const string panel = "Canvas/infoPanelContainer/printerPanel/";
        using var h = new Harness(roundSecs: 30);
        h.Login("printer1");
        h.Open(room);
        Assert.True(h.Until(() => Text(h, g + F(g, "roomIDTxt")) != string.Empty));
        // On a printer, betBtn saves the chip and seat as a ticket.
        h.Run("click " + g + chip + "\nclick " + g + seat + "\nclick " + g + "betBtn");
        // The saved message is matched as a regex: an id starting from 1, or ABRC1's plain
        // sentence.
        Assert.True(h.Until(() => System.Text.RegularExpressions.Regex.IsMatch(h.Screen, saved), 5));
        // Saving the ticket takes its 100 at once.
        Assert.Equal("9900", Text(h, g + "balanceTxt"));
        // the info panel shows the game's rules page, then lists the ticket loaded from the server; the player picks it and cancels it
        h.Run("click " + g + "infoBtn");
        Assert.Equal(room, Text(h, panel + "gameIDTxt"));
        Assert.Same(Rules(h.Find(g.TrimEnd('/'))), h.Find(panel + "rulesImg").GetComponent<Image>().sprite);
        h.Run("click " + panel + "historyBtn");
        // The list is loaded from the server after historyBtn, so the test waits until exactly one
        // ticket is shown.
        Assert.True(h.Until(() => h.Find(panel + "gameHistoryCont").transform.childCount == 1, 5));
        // Entries are clicked by their runtime name, read from the first child.
        h.Run("click " + panel + "gameHistoryCont/" + h.Find(panel + "gameHistoryCont").transform.GetChild(0).name + "\nclick " + panel + "cancelBtn");
        // Cancelling gives the 100 back, returning the balance to 10000.
        Assert.True(h.Until(() => Text(h, g + "balanceTxt") == "10000", 5));
        // Repeat places the ticket's bets again
        h.Run("click " + g + F(g, "repeatBtn"));
        // Repeat relays the cancelled ticket's bet: 100 in play, 9900 balance.
        Assert.Equal("100", Text(h, g + F(g, "inplayTxt")));
        Assert.Equal("9900", Text(h, g + "balanceTxt"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>A ticket on seats covering every result wins; after the draw the player claims it from the info panel's list.</summary>
    [Theory]
    [InlineData("AB1", "Canvas/GameDC_AB/", "betChipsController/", "9950")]
    [InlineData("ABC1", "Canvas/GameABC/", "betChipsController/", "9950")]
    [InlineData("ABRC1", "Canvas/GameABC_C/", "Chips/", "9950")]
    [InlineData("FC1", "Canvas/GameFC/", "betChipsController/", "9900")]
    public void PrinterTicketIsClaimedAfterTheDraw(string room, string g, string chips, string claimed)
    {
        const string panel = "Canvas/infoPanelContainer/printerPanel/";
        using var h = new Harness(roundSecs: 20);
        h.Login("printer1");
        h.Open(room);
        Assert.True(h.Until(() => Text(h, g + F(g, "roomIDTxt")) != string.Empty));
        string round = Text(h, g + F(g, "roomIDTxt"));
        var seats = Covering(room);
        // Chip, every covering seat and then betBtn run as one script.
        h.Run("click " + g + chips + "Chip50\n" + string.Join("\n", seats.Select(s => "click " + g + s)) + "\nclick " + g + "betBtn");
        // For example, AB1 gives 10 seats and 9500, ABC1 and ABRC1 give 13 seats and 9350, FC1
        // gives 52 seats and 7400.
        string balance = (10000 - 50 * seats.Length).ToString();
        Assert.Equal(balance, Text(h, g + "balanceTxt"));
        // drawn: the ticket waits until the player claims its win
        Assert.True(h.Until(() => Text(h, g + F(g, "roomIDTxt")) != round && h.Find(g + "infoBtn").GetComponent<Button>().interactable, 30));
        // A ticket's win is not credited on its own; the balance stays at the stake-reduced value
        // until the claim.
        Assert.Equal(balance, Text(h, g + "balanceTxt"));
        h.Run("click " + g + "infoBtn\nclick " + panel + "historyBtn");
        Assert.True(h.Until(() => h.Find(panel + "gameHistoryCont").transform.childCount == 1, 5));
        h.Run("click " + panel + "gameHistoryCont/" + h.Find(panel + "gameHistoryCont").transform.GetChild(0).name + "\nclick " + panel + "claimBtn");
        // The claimed values are the staked balance plus the win: 9500 + 450, 9350 + 600, or 7400
        // + 2500 for FC1.
        Assert.True(h.Until(() => Text(h, g + "balanceTxt") == claimed, 5));
        // The AB1 constant is used as the expected claim text for all four rooms.
        Assert.Contains(AB1.Constants_DC_AB.TICKET_CLAIMED, h.Screen);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AB1_RowColumnAndRandomBetsOnTheDoubleBoard()
    {
        using var h = new Harness(roundSecs: 30);
        h.Login("player1");
        h.Open("AB1");
        const string g = "Canvas/GameDC_AB/";
        Assert.True(h.Until(() => Text(h, g + "roomIDTxt") != string.Empty));
        var game = h.Find("Canvas/GameDC_AB").GetComponent<AB1.GameDC_AB>();
        // row 3 is 30-39, column 3 is 03-93: seat 33 gets both
        h.Run("click " + g + "Rows/3\nclick " + g + "Columns/3");
        Assert.Equal("200", Text(h, g + "inplayTxt"));
        Assert.Equal(20, game.seatBetDict["33"]);
        // 93 is only in column 3, so it holds a single chip of 10.
        Assert.Equal(10, game.seatBetDict["93"]);
        Assert.Equal("20", Text(h, g + "doubleBetContainer/33/stake"));
        // a random pick replaces the board's bets with 15 seats
        h.Run("click " + g + "Random15");
        Assert.Equal(15, game.seatBetDict.Count);
        Assert.Equal("150", Text(h, g + "inplayTxt"));
        Assert.Equal("9850", Text(h, g + "balanceTxt"));
        Assert.Empty(EngineHost.Errors);
    }
}
