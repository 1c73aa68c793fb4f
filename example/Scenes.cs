// The start's scenes: there are no scene files, so each builder makes the objects its scene holds that the code
// finds by name or on a given object, and the arrays it indexes; the engine stand-in fills the other references blank.
using System;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // lobby tabs and the game room names whose icons each holds
    public static readonly (string title, string[] rooms)[] Tabs =
    {
        ("ROULETTE", new[] { "RT1", "RT2", "RT3", "RT4", "RT5", "RT6", "RT7" }),
        ("WHEELS", new[] { "TC1", "STW1", "TSTW2", "JJ1", "FC1", "SC1", "TFC1", "TWC1", "STW10", "STW12", "STW12_2" }),
        ("CARDS AND MORE", new[] { "AB1", "ABC1", "ABRC1", "HR1", "JM1" }),
    };

    /// <summary>The path of a room's lobby icon, for the click command.</summary>
    public static string IconPath(string room)
    {
        return "Canvas/Lobby/" + Tabs.First(t => t.rooms.Contains(room)).title + "/Tab/Viewport/Content/" + room;
    }

    public static void Register()
    {
        EngineHost.RegisterScene("Loader", BuildLoader);
        EngineHost.RegisterScene("Lobby", BuildLobby);
        RegisterRouletteA();
        RegisterRouletteB();
        RegisterCards();
        RegisterHrJjJm();
        RegisterLct();
        RegisterTc();
    }

    // the game scenes, one file a group of games
    static partial void RegisterRouletteA();
    static partial void RegisterRouletteB();
    static partial void RegisterCards();
    static partial void RegisterHrJjJm();
    static partial void RegisterLct();
    static partial void RegisterTc();

    /// <summary>
    /// A game scene: a root Canvas holding, inactive, the game's object named like the scene (UIManager finds it there,
    /// initialises the game and then shows it).
    /// </summary>
    static T GameScene<T>(string sceneName) where T : Component
    {
        var game = Canvas("Canvas").AddChild<T>(sceneName);
        game.gameObject.SetActive(false);
        return game;
    }

    static void BuildLoader(UnityEngine.SceneManagement.Scene s)
    {
        var loader = Canvas("Canvas").AddChild<Loader>("Loader");
        // the installer the update panel downloads, on the server
        loader.updatePanel = loader.gameObject.AddChild<UpdatePanel>("updatePanel");
        loader.updatePanel.url = Settings.Url("http://203.0.113.10:8040/portal/download/installer");
    }

    static void BuildLobby(UnityEngine.SceneManagement.Scene s)
    {
        var controller = new GameObject("Main Camera").AddComponent<GameController>();
        new GameObject("SFSConnect").AddComponent<SFSConnect>();
        var canvas = Canvas("Canvas");
        var ui = canvas.AddComponent<UIManager>();
        // the terminal's input (UIManager.inputType, a scene value): the setting INPUT_TYPE, e.g. KEYBOARD; unset, MOUSE
        ui.inputType = Enum.TryParse<InputType>(Environment.GetEnvironmentVariable("INPUT_TYPE"), out var input) ? input : InputType.MOUSE;
        // the retry buttons of the connection panels are bound in the scene: hide the panel, connect again
        foreach (var name in new[] { "retryConnectionPanel", "networkErrorPanel" })
        {
            var panel = canvas.AddChild<RectTransform>(name).gameObject;
            var retry = panel.AddChild<Button>("retryButton");
            retry.onClick.AddListener(() => { panel.SetActive(false); controller.Reconnect(); });
        }
        ui.retryConnectionPanel = canvas.transform.Find("retryConnectionPanel").gameObject;
        ui.networkErrorPanel = canvas.transform.Find("networkErrorPanel").gameObject;
        // the exit button stays on screen at login, when the header is hidden
        ui.header = canvas.AddChild<Header>("header");
        ui.header.exitContainer = canvas.AddChild<Image>("exitContainer");
        ui.header.exitBtn = ui.header.exitContainer.gameObject.AddChild<Button>("exitBtn");
        // the printer info panel's ticket row is a prefab: an inactive object whose copies are the rows
        ui.infoPanelContainer = canvas.AddChild<InfoPanelContainer>("infoPanelContainer");
        var printerPanel = ui.infoPanelContainer.printerPanel = ui.infoPanelContainer.gameObject.AddChild<InfoPanel>("printerPanel");
        printerPanel.historyItemPrefab = printerPanel.gameObject.AddChild<HistoryItem>("historyItem");
        printerPanel.historyItemPrefab.gameObject.SetActive(false);
        var lobby = canvas.AddChild<LobbyController>("Lobby");
        ui.lobbyPanel = lobby;
        var buttons = new System.Collections.Generic.List<GameObject>();
        lobby.gameTabs = Tabs.Select(t =>
        {
            var tab = lobby.gameObject.AddChild<GameTab>(t.title);
            tab.tab = new GameObject("Tab");
            tab.tab.transform.SetParent(tab.transform, false);
            tab.tab.AddComponent<ScrollRect>();
            var icons = tab.tab.AddChild<RectTransform>("Viewport").gameObject.AddChild<RectTransform>("Content");
            foreach (var room in t.rooms)
            {
                var icon = icons.gameObject.AddChild<GameIcon>(room);
                icon.gameName = room;
                icon.directGameBtn = true;
                // the icon is its own button: the player's click on it starts the game
                icon.gameButton = icon.gameObject.AddComponent<Button>();
                buttons.Add(icon.gameObject);
            }
            return tab;
        }).ToArray();
        lobby.gameButtons = buttons.ToArray();
    }

    static GameObject Canvas(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<Canvas>();
        return go;
    }

    static T AddChild<T>(this GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
