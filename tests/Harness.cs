using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The start as the README runs it: the stand-in server on free loopback ports, the scenes of example/, the frame
/// loop from scene "Loader". One per test; the engine is reset between tests.
/// </summary>
public sealed class Harness : IDisposable
{
    readonly Process server;
    public readonly string Tickets = Path.Combine(Path.GetTempPath(), "tickets-" + Guid.NewGuid().ToString("N"));

    /// <param name="serverArgs">more options for the server, e.g. "--idle", "2"</param>
    public Harness(int roundSecs = 6, string version = "1.0", params string[] serverArgs)
    {
        int socketPort = FreePort(), httpPort = FreePort();
        var start = new ProcessStartInfo("dotnet")
        {
            ArgumentList = { Path.Combine(AppContext.BaseDirectory, "GameServer.dll"), socketPort.ToString(), httpPort.ToString(), "--round", roundSecs.ToString(), "--version", version },
            RedirectStandardOutput = true,
        };
        foreach (var a in serverArgs) start.ArgumentList.Add(a);
        server = Process.Start(start);
        server.StandardOutput.ReadLine();
        Settings.server = "127.0.0.1:" + httpPort + ":" + socketPort;
        Environment.SetEnvironmentVariable("TICKET_PRINTER_DIR", Tickets);
        Restart(false);
    }

    /// <summary>Ends the program and starts it again, with its PlayerPrefs kept or fresh.</summary>
    public void Restart(bool keepPrefs)
    {
        var prefs = EngineHost.PrefsFolder;
        EngineHost.Reset();
        EngineHost.PrefsFolder = keepPrefs ? prefs : Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        Scenes.Register();
        EngineHost.Version = "1.0";
        EngineHost.Start("Loader");
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public void Run(string commands)
    {
        foreach (var line in commands.Split('\n')) Commands.Run(line, TextWriter.Null);
    }

    /// <summary>Saves a printer terminal's settings, as the settings panel keeps them: print saved, claimed and cancelled tickets.</summary>
    public static void PrintEveryTicket()
    {
        PlayerPrefs.SetString(Application.identifier, SFSLitJson.JsonMapper.ToJson(
            new Aptitude.UserLoginDetails("", "", false, true, true, true, 2, true, true, 10, DateTime.Today)).ToString());
    }

    /// <summary>Logs in from the login panel and waits for the lobby.</summary>
    public void Login(string user, string password = "pass1")
    {
        Assert.True(Until(() => Find("Canvas/loginPanel/loginButton") is GameObject b && b.activeInHierarchy && b.GetComponent<UnityEngine.UI.Button>().interactable));
        Run("type Canvas/loginPanel/userNameField " + user + "\ntype Canvas/loginPanel/passwordField " + password + "\nclick Canvas/loginPanel/loginButton");
        Assert.True(Until(() => Aptitude.UIManager.Instance.lobbyState == Aptitude.LobbyState.LOBBY));
        EngineHost.Frame(); // the lobby is drawn: its Start binds the tab buttons
    }

    /// <summary>Opens the room's lobby tab, clicks its icon and waits until the game is in play.</summary>
    public void Open(string room)
    {
        Run("click Canvas/Lobby/" + Scenes.Tabs.First(t => t.rooms.Contains(room)).title + "/tabBtn\nclick " + Scenes.IconPath(room));
        Assert.True(Until(() => Aptitude.UIManager.Instance.lobbyState == Aptitude.LobbyState.IN_GAME));
    }

    public GameObject Find(string path) => EngineHost.FindPath(path);

    public string Screen => string.Join("\n", EngineHost.ActiveTexts().Select(t => t.text));

    public bool Until(Func<bool> cond, float secs = 15) => EngineHost.RunUntil(cond, secs);

    public void Dispose()
    {
        EngineHost.Reset();
        try { server.Kill(); } catch (InvalidOperationException) { }
        server.Dispose();
    }
}
