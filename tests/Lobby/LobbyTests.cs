/*
 * Drives the client through a Harness against a test server to check the lobby: an installer
 * download when the client's version is 2.0, the network error and its retry, login checks and
 * remember-me, the expired and header password changes, the assigned game icons and tabs, settings
 * kept across a restart, logout then quit, and a dropped connection. LobbyGameTests opens JJ1 from
 * its lobby icon to check its exit, a printer terminal's claim, toggles and admin point changes
 * sent over HTTP, and a lag that ends the game. Every test builds its own Harness in a using
 * declaration, and most wait on a condition through Until before asserting.
 */
using System;
using System.IO;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Paths of the login panel's fields and button, used with the Harness's type and click
    /// commands.
    /// </summary>
    const string User = "Canvas/loginPanel/userNameField", Pass = "Canvas/loginPanel/passwordField", LoginBtn = "Canvas/loginPanel/loginButton";

    /// <summary>
    /// True only when the button exists (the pattern rejects null), is active in the hierarchy and
    /// is interactable; tests wait on it before they type or click.
    /// </summary>
    static bool LoginReady(Harness h) => h.Find(LoginBtn) is GameObject b && b.activeInHierarchy && b.GetComponent<Button>().interactable;

    [Fact]
    public void AnotherVersionDownloadsTheInstaller()
    {
        // A fresh GUID-named folder, so a file left by an earlier run can't satisfy the read
        // below; TEMP is set before the Harness starts, and the test then reads the installer from
        // this folder.
        var temp = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("TEMP", temp);
        using var h = new Harness(version: "2.0");
        Assert.True(h.Until(() => h.Screen.Contains("Saved in disk")));
        // the installer would start now (Process.Start, Windows only); the lobby never loads
        Assert.Equal("installer of client version 2.0", File.ReadAllText(temp + "\\Terminal.exe"));
        File.Delete(temp + "\\Terminal.exe");
        Assert.Null(h.Find("Main Camera"));
    }

    [Fact]
    public void NoServerShowsTheNetworkErrorAndRetryConnects()
    {
        using var h = new Harness();
        var server = Settings.server;
        Settings.server = server.Substring(0, server.LastIndexOf(':')) + ":1";
        Assert.True(h.Until(() => h.Find("Canvas/networkErrorPanel")?.activeInHierarchy == true));
        Assert.False(h.Find(LoginBtn).GetComponent<Button>().interactable);
        // Restored before Retry, so the retry reaches the real server.
        Settings.server = server;
        h.Run("click Canvas/networkErrorPanel/retryButton");
        h.Login("player1");
        Assert.False(h.Find("Canvas/networkErrorPanel").activeSelf);
    }

    [Fact]
    public void LoginRefusesEmptyAndWrongFieldsAndRemembersTheUser()
    {
        using var h = new Harness();
        Assert.True(h.Until(() => LoginReady(h)));
        // Only the user name is typed; the empty-field message is asserted without waiting for any
        // server reply.
        h.Run("type " + User + " player1\nclick " + LoginBtn);
        Assert.Contains(Constants.LOGIN_EMPTY, h.Screen);
        // A wrong password goes to the server, so its answer is awaited and the lobby state stays
        // LOGIN.
        h.Run("type " + Pass + " wrong\nclick " + LoginBtn);
        Assert.True(h.Until(() => h.Screen.Contains("Invalid user name or password")));
        Assert.Equal(LobbyState.LOGIN, UIManager.Instance.lobbyState);
        // without remember me the typed password is not kept in the PlayerPrefs
        Assert.DoesNotContain("wrong", PlayerPrefs.GetString(Application.identifier));

        // Remember-me is switched on before the good login; the restart keeps PlayerPrefs, so the
        // user name and toggle come back filled.
        h.Run("click Canvas/loginPanel/rememberToggle");
        h.Login("player1");
        h.Restart(keepPrefs: true);
        Assert.True(h.Until(() => LoginReady(h)));
        Assert.Equal("player1", h.Find(User).GetComponent<InputField>().text);
        Assert.True(h.Find("Canvas/loginPanel/rememberToggle").GetComponent<Toggle>().isOn);
        // No password is typed here, yet the login reaches the lobby.
        h.Run("click " + LoginBtn);
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY));
    }

    [Fact]
    public void ExpiredPasswordIsChangedAtLogin()
    {
        using var h = new Harness();
        Assert.True(h.Until(() => LoginReady(h)));
        // The server's expired account opens the change panel in its expired state, and a
        // successful change finishes the login.
        h.Run("type " + User + " expired1\ntype " + Pass + " old1\nclick " + LoginBtn);
        Assert.True(h.Until(() => h.Find("Canvas/passwordChangePanel").activeSelf));
        Assert.Equal(PassPanelState.EXPIRED_PASS, UIManager.Instance.passwordChangePanel.panelState);
        h.Run("type Canvas/passwordChangePanel/curPassword old1\ntype Canvas/passwordChangePanel/newPassword new1\n" +
              "type Canvas/passwordChangePanel/confirmPassword new1\nclick Canvas/passwordChangePanel/changeButton");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY));
        // The header shows the user name in upper case.
        Assert.Contains("EXPIRED1", h.Screen);
    }

    [Fact]
    public void LobbyShowsAssignedGamesTabsBulletinBalanceAndUser()
    {
        using var h = new Harness();
        h.Login("printer1");
        // printer1's RT6 icon shows and its RT1 icon stays hidden.
        Assert.True(h.Find(Scenes.IconPath("RT6")).activeSelf);
        Assert.False(h.Find(Scenes.IconPath("RT1")).activeSelf);
        Assert.Contains("PRINTER1", h.Screen);
        Assert.Contains("10000", h.Screen);
        Assert.True(h.Until(() => h.Screen.Contains("Welcome! Results are drawn every round.")));
        Assert.True(h.Find("Canvas/Lobby/ROULETTE/Tab").activeSelf);
        // The ROULETTE tab starts open; clicking WHEELS opens its tab and hides ROULETTE's.
        h.Run("click Canvas/Lobby/WHEELS/tabBtn");
        Assert.True(h.Find("Canvas/Lobby/WHEELS/Tab").activeSelf);
        Assert.False(h.Find("Canvas/Lobby/ROULETTE/Tab").activeSelf);
    }

    [Fact]
    public void SettingsAreSentToTheServerAndKept()
    {
        using var h = new Harness();
        h.Login("player1");
        h.Run("click Canvas/settingsBtn");
        Assert.True(h.Find("Canvas/settingsPanel").activeSelf);
        // Both sliders are set to 1; the tutorial button opens the tutorial and closes the
        // settings panel.
        h.Run("slide Canvas/settingsPanel/gameDeviceType 1\nslide Canvas/settingsPanel/timerType 1\n" +
              "click Canvas/settingsPanel/muteBtn\nclick Canvas/settingsPanel/watchTuto");
        Assert.True(h.Find("Canvas/Lobby/tutorialManager").activeSelf);
        Assert.False(h.Find("Canvas/settingsPanel").activeSelf);

        // the device and timer come back from the server with the login; mute and the tutorial count from PlayerPrefs
        h.Restart(keepPrefs: true);
        h.Login("player1");
        var settings = UIManager.Instance.settingsPanel;
        // After the restart, device type 1 reads back as a printer game and timer type 1 as timer
        // index 4.
        Assert.Equal(1, settings.gameDeviceType.value);
        Assert.Equal(1, settings.timerType.value);
        Assert.True(UIManager.Instance.printerGame);
        Assert.Equal(4, UIManager.Instance.gameTimerIndex);
        // One mute click leaves the button showing unMuteSprite, and one tutorial viewing counts
        // as 1.
        Assert.Same(settings.unMuteSprite, settings.muteBtn.image.sprite);
        Assert.Equal(1, UIManager.Instance.tutorialPlayed);
    }

    [Fact]
    public void PasswordChangeFromTheHeaderChecksItsFields()
    {
        using var h = new Harness();
        h.Login("player1");
        const string P = "Canvas/passwordChangePanel/";
        h.Run("click Canvas/header/keyBtn0");
        Assert.True(h.Find("Canvas/passwordChangePanel").activeSelf);
        // The empty confirm field is refused first, then a mismatch; both messages are asserted at
        // once, before the matching retry goes to the server.
        h.Run("type " + P + "curPassword pass1\ntype " + P + "newPassword new1\nclick " + P + "changeButton");
        Assert.Contains(Constants.PASSWORD_CHANGED_EMPTY, h.Screen);
        h.Run("type " + P + "confirmPassword new2\nclick " + P + "changeButton");
        Assert.Contains(Constants.PASSWORD_CHANGED_CONF_INVALID, h.Screen);
        h.Run("type " + P + "confirmPassword new1\nclick " + P + "changeButton");
        Assert.True(h.Until(() => h.Screen.Contains("Password changed")));
        Assert.False(h.Find("Canvas/passwordChangePanel").activeSelf);
        // the message hides by itself; the alert left open waits for its OK
        Assert.True(h.Until(() => !h.Find("Canvas/popupManager/messagePopup").activeSelf));
        Assert.True(h.Find("Canvas/popupManager/alertPopup").activeSelf);

        // Exit from the lobby logs out; logging in with new1 shows the server took the new
        // password.
        h.Run("click Canvas/exitContainer/exitBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOGIN));
        h.Login("player1", "new1");
    }

    [Fact]
    public void ExitLogsOutAndThenQuits()
    {
        using var h = new Harness();
        h.Login("player1");
        h.Run("click Canvas/exitContainer/exitBtn");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOGIN && LoginReady(h)));
        Assert.False(h.Find("Canvas/header").activeSelf);
        // A second exit, now on the login screen, asks the engine to quit.
        h.Run("click Canvas/exitContainer/exitBtn");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ConnectionLostShowsTheRetryPanelAndRetryConnects()
    {
        // The server runs with --idle 1; after login the client is expected to fall to
        // RECONNECTING and show the retry panel.
        using var h = new Harness(serverArgs: new[] { "--idle", "1" });
        h.Login("player1");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.RECONNECTING));
        Assert.True(h.Find("Canvas/retryConnectionPanel").activeInHierarchy);
        h.Run("click Canvas/retryConnectionPanel/retryButton");
        h.Login("player1");
        Assert.False(h.Find("Canvas/retryConnectionPanel").activeSelf);
    }
}

public class LobbyGameTests
{
    static void Admin(string query)
    {
        var http = Settings.server.Split(':')[1];
        using var c = new System.Net.Http.HttpClient();
        c.GetStringAsync("http://127.0.0.1:" + http + "/admin/points?" + query).Wait();
    }

    [Fact]
    public void GameOpensFromItsIconAndExitReturnsToTheLobby()
    {
        using var h = new Harness(roundSecs: 20);
        h.Login("player1");
        h.Open("JJ1");
        Assert.True(h.Until(() => h.Screen.Contains("100001")));   // the round number of the init
        // The header's key button hides while a game is open and shows again after its exit.
        Assert.False(h.Find("Canvas/header/keyBtn0").activeSelf);
        h.Run("click Canvas/header/closeGameBtn");
        // Waits for the GameJJ scene to unload too, not only for the lobby state.
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.LOBBY && !UnityEngine.SceneManagement.SceneManager.GetSceneByName("GameJJ").isLoaded));
        Assert.True(h.Find("Canvas/header/keyBtn0").activeSelf);
        Assert.True(h.Find(Scenes.IconPath("JJ1")).activeInHierarchy);
    }

    [Fact]
    public void HeaderClaimsTogglesAndShowsPointsInAPrinterGame()
    {
        using var h = new Harness(roundSecs: 20);
        h.Login("printer1");
        h.Open("JJ1");
        Assert.True(h.Find("Canvas/header/claimPopUp").activeInHierarchy);
        h.Run("click Canvas/header/claimPopUp/openBtn");
        Assert.True(h.Find("Canvas/header/claimPopUp/claimePopup").activeSelf);
        // Ticket 123 matches none, so the server refuses the claim.
        h.Run("type Canvas/header/claimPopUp/ticketID 123\nclick Canvas/header/claimPopUp/claimBtn");
        Assert.True(h.Until(() => h.Screen.Contains(STW2.Constants_STW.INVALID_CLAIM)));

        h.Run("click Canvas/header/autoClaimToggle");
        // Waits for the toggle to be interactable again before the next click.
        Assert.True(h.Until(() => h.Screen.Contains("AUTO CLAIM ENABLED") && h.Find("Canvas/header/autoClaimToggle").GetComponent<Toggle>().interactable));
        h.Run("click Canvas/header/printToggle");
        Assert.True(UIManager.Instance.printTicket && h.Find("Canvas/header/printToggle").GetComponent<Toggle>().isOn);

        Admin("user=printer1&cmd=transfer_points&points=100");
        Assert.True(h.Until(() => h.Screen.Contains("Rs.100 has been transferred to your balance.")));
        Admin("user=printer1&cmd=adjust_points&points=30");
        Assert.True(h.Until(() => h.Screen.Contains("Rs.30 has been deducted from your balance.")));
        // 10000 + 100 − 30 gives 10070.
        Assert.Contains("10070", h.Screen);
    }

    [Fact]
    public void LagAboveFiveSecondsEndsTheGameWithANetworkError()
    {
        // A round of 20 s, client version 1.0, and the server is started with --lag 5500.
        using var h = new Harness(20, "1.0", "--lag", "5500");
        h.Login("player1");
        h.Open("JJ1");
        Assert.True(h.Until(() => UIManager.Instance.lobbyState == LobbyState.NETWORK_ERROR, 20));
        Assert.True(h.Find("Canvas/networkErrorPanel").activeInHierarchy);
        Assert.Contains("Unable to connect server...", h.Screen);
    }
}
