using System;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using C = RT3.Constants_RT3;

/// <summary>RT3.GameR3 (room RT1, scene GameR3), from its lobby icon: a seat click bets the chosen chip.</summary>
public class RT3Tests
{
    const string G = "Canvas/GameR3/";

    static Harness Start(int roundSecs, params string[] serverArgs) => Start(roundSecs, false, serverArgs);

    /// <param name="printer">the settings panel makes the terminal a printer one (printer1 has no room RT1)</param>
    static Harness Start(int roundSecs, bool printer, params string[] serverArgs)
    {
        Environment.SetEnvironmentVariable("INPUT_TYPE", null);
        var h = new Harness(roundSecs, "1.0", serverArgs);
        h.Login("player1");
        if (printer) h.Run("click Canvas/settingsBtn\nslide Canvas/settingsPanel/gameDeviceType 1\nclick Canvas/settingsPanel/closeBtn");
        h.Open("RT1");
        Assert.True(h.Until(() => h.Screen.Contains(C.PLACE_YOUR_CHIPS)));
        return h;
    }

    static string T(Harness h, string path) => h.Find(G + path).GetComponent<Text>().text;

    [Fact]
    public void OpenShowsBalanceTimerRoundAndName()
    {
        using var h = Start(30);
        Assert.Equal(("10000", "100001", "player1"), (T(h, "balanceTxt"), T(h, "txtRoomID"), T(h, "nameTxt")));
        Assert.True(int.Parse(T(h, "TimerTxt")) > 20);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BetsFollowBalanceUndoDoubleClearAndLimits()
    {
        using var h = Start(60);
        h.Run($"click {G}Chips/Chip100\nclick {G}Table/Cell5/5\nclick {G}Table/Cell5/5\nclick {G}Table/RED\nclick {G}Table/1-2");
        Assert.Equal(("400", "9600"), (T(h, "txtInPlay"), T(h, "balanceTxt")));
        h.Run($"rclick {G}Table/Cell5/5");
        Assert.Equal(("200", "9800"), (T(h, "txtInPlay"), T(h, "balanceTxt")));
        h.Run($"click {G}doubleBtn");
        Assert.Equal(("400", "9600"), (T(h, "txtInPlay"), T(h, "balanceTxt")));
        h.Run($"click {G}clearBtn");
        Assert.Equal(("0", "10000"), (T(h, "txtInPlay"), T(h, "balanceTxt")));
        h.Run($"click {G}Chips/Chip5000\nclick {G}Table/Cell1/1\nclick {G}Table/Cell1/1");
        Assert.Equal(C.MAX_LIMIT_REACHED, T(h, "txtMsg"));
        h.Run($"click {G}Table/Cell2/2\nclick {G}Table/Cell3/3");
        Assert.Equal(C.NOT_ENOUGH_POINTS, T(h, "txtMsg"));
        Assert.Equal(("10000", "0"), (T(h, "txtInPlay"), T(h, "balanceTxt")));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The seeded result: 100 on it and 100 on RED go out at stop_betting; the wheel plays to the win dialog, which
    /// shows the server's win, as does the balance; the score card gains the number, the game's history panel the
    /// round; reset starts the next round; reopened, the game shows the result in its history.
    /// </summary>
    [Fact]
    public void RoundPaysWhatTheServerComputed()
    {
        string lucky = new System.Random(5).Next(37).ToString();
        int win = 3600 + (new[] { 1, 3, 5, 7, 9, 12, 14, 16, 18, 19, 21, 23, 25, 27, 30, 32, 34, 36 }.Contains(int.Parse(lucky)) ? 200 : 0);
        using var h = Start(16, "--seed", "5");
        h.Run($"click {G}Chips/Chip100\nclick {G}Table/Cell{lucky}/{lucky}\nclick {G}Table/RED");
        Assert.True(h.Until(() => h.Find(G + "winDialog").activeSelf && T(h, "winDialog/winTxt") == win.ToString(), 30));
        Assert.Equal((9800 + win).ToString(), T(h, "balanceTxt"));
        Assert.True(h.Until(() => T(h, "ScoreCard/Row0/Number") == lucky, 10));
        Assert.Equal("100002", T(h, "txtRoomID"));
        h.Run($"click {G}infoBtn");
        Assert.True(h.Find(G + "gameHistoryPanel").activeSelf);
        Assert.True(h.Find(G + "gameHistoryPanel/gameHistoryCont/Viewport/Content/gameHistoryPrefab(Clone)").activeInHierarchy);
        Assert.Equal(lucky, T(h, "gameHistoryPanel/gameHistoryCont/Viewport/Content/gameHistoryPrefab(Clone)/ResultTxt"));
        h.Run($"click {G}exitBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY, 5));
        h.Open("RT1");
        Assert.True(h.Until(() => h.Find(G + "ScoreCard/Row0/Number")?.GetComponent<Text>().text == lucky));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// On a printer terminal Bet saves the bets as a ticket and clears the table; Repeat lays them again, saved as a
    /// second ticket, which the ticket list (opened from the history panel) cancels; after the draw it claims the first.
    /// Both parts start after the round's "last chance" second (its message would hide the answers; a round entered
    /// a second late skips it).
    /// </summary>
    [Fact]
    public void PrinterBetSavesTicketsRepeatsCancelsAndClaims()
    {
        using var h = Start(16, true);
        Assert.True(h.Until(() => int.Parse(T(h, "TimerTxt")) is > 5 and < 15));
        h.Run($"click {G}Chips/Chip100\nclick {G}Table/Cell5/5\nclick {G}betBtn");
        Assert.True(h.Until(() => T(h, "txtMsg").StartsWith(C.TICKET_SAVED)));
        string ticket = T(h, "txtMsg").Substring(C.TICKET_SAVED.Length);
        Assert.Equal(("0", "9900"), (T(h, "txtInPlay"), T(h, "balanceTxt")));
        h.Run($"click {G}repeatBtn");
        Assert.Equal(("100", "9800"), (T(h, "txtInPlay"), T(h, "balanceTxt")));
        h.Run($"click {G}betBtn");
        Assert.True(h.Until(() => T(h, "txtMsg") != C.TICKET_SAVED + ticket && T(h, "txtMsg").StartsWith(C.TICKET_SAVED)));
        string second = T(h, "txtMsg").Substring(C.TICKET_SAVED.Length), list = G + "InfoPanel/gameHistoryContants/";
        h.Run($"click {G}infoBtn\nclick {G}gameHistoryPanel/ticketsBtn");
        Assert.True(h.Until(() => h.Find(list + second + "R") != null));
        h.Run($"click {list}{second}R\nclick {G}InfoPanel/cancelBtn");
        Assert.True(h.Until(() => T(h, "txtMsg") == C.TICKET_CANCELED));
        Assert.Equal("9900", T(h, "balanceTxt"));
        string round = T(h, "txtRoomID");
        Assert.True(h.Until(() => T(h, "txtRoomID") != round && int.Parse(T(h, "TimerTxt")) is > 5 and < 15, 25));
        h.Run($"click {list}{ticket}R\nclick {G}InfoPanel/claimBtn");
        Assert.True(h.Until(() => T(h, "txtMsg") == C.TICKET_CLAIMED));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The report totals today's sales from playerGames, then the range its two calendars choose.</summary>
    [Fact]
    public void ReportTotalsTheChosenDates()
    {
        using var h = Start(10);
        h.Run($"click {G}Chips/Chip100\nclick {G}Table/Cell5/5\nclick {G}Table/Cell7/7");
        Assert.True(h.Until(() => T(h, "txtMsg") == "Your bet have been accepted"));
        h.Run($"click {G}reportBtn");
        Assert.True(h.Until(() => T(h, "Report/bet") == "200.00"));
        h.Find(G + "Report/bet").GetComponent<Text>().text = "";
        h.Run($"click {G}Report/From/prevBtn\nclick {G}Report/View");
        Assert.True(h.Until(() => T(h, "Report/bet") == "200.00"));
        h.Run($"click {G}Report/To/prevBtn\nclick {G}Report/View");
        Assert.True(h.Until(() => T(h, "Report/bet") == "0.00"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The game's sound follows the lobby's mute setting (the header is hidden in this game); its exit
    /// button returns to the lobby.</summary>
    [Fact]
    public void MuteFollowsTheSettingAndExitReturnsToTheLobby()
    {
        using var h = Start(30);
        bool muted = h.Find(G + "effectsAudioSource").GetComponent<AudioSource>().mute;
        h.Run($"click {G}exitBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY, 5));
        Assert.Null(h.Find("Canvas/GameR3"));
        h.Run("click Canvas/settingsBtn\nclick Canvas/settingsPanel/muteBtn\nclick Canvas/settingsPanel/closeBtn");
        h.Open("RT1");
        Assert.Equal(!muted, h.Find(G + "effectsAudioSource").GetComponent<AudioSource>().mute);
        Assert.Empty(EngineHost.Errors);
    }
}
