// The start's scenes of TC1 (three digits over ten tabs), TFC1 and TWC1 (a wheel of 24 or 20 two-digit seats).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static readonly int[] ChipValues = { 10, 50, 100, 500, 1000 };

    static partial void RegisterTc()
    {
        EngineHost.RegisterScene("GameTC", s => BuildTC());
        EngineHost.RegisterScene("GameTFC1", s =>
        {
            prefabs = null;
            var g = GameScene<TFC1.GameTFC>("GameTFC1");
            g.infoPanelType = GameUtil.InfoPanelType.COMMON;
            g.betButton = Board<TFC1.Button_TFC, TFC1.GroupBtn_TFC>(g.gameObject, 6, (b, seats, row, tab) => { b.ConnectButtons = seats; b.row = row; b.tab = tab; });
            g.betBtnContainer = g.betButton[0].transform.parent;
            g.chipVPrefab = Prefab("chipV");
            g.randButton = RandomButtons(g.gameObject, new[] { 4, 6, 8, 10 }, null);
            g.betChipsController = g.gameObject.AddChild<TFC1.BetChipController_TFC>("betChipsController");
            g.betChipsController.betChips = Chips<TFC1.BetChip_TFC>(g.betChipsController.gameObject, (c, v) => c.chipValue = v);
            g.scoreCard = ScoreCard<STW2.ScoreCard_STW>(g.gameObject);
        });
        EngineHost.RegisterScene("Game20C", s =>
        {
            prefabs = null;
            var g = GameScene<TWC1.Game20C>("Game20C");
            g.infoPanelType = GameUtil.InfoPanelType.COMMON;
            g.betButton = Board<TWC1.Button_20C, TWC1.GroupBtn_20C>(g.gameObject, 5, (b, seats, row, tab) => { b.ConnectButtons = seats; b.row = row; b.tab = tab; });
            g.betBtnContainer = g.betButton[0].transform.parent;
            g.chipVPrefab = Prefab("chipV");
            g.randButton = RandomButtons(g.gameObject, new[] { 4, 6, 8, 10 }, null);
            g.betChipsController = g.gameObject.AddChild<TWC1.BetChipController_20C>("betChipsController");
            g.betChipsController.betChips = Chips<TWC1.BetChip_20C>(g.betChipsController.gameObject, (c, v) => c.chipValue = v);
            g.scoreCard = ScoreCard<STW2.ScoreCard_STW>(g.gameObject);
        });
    }

    static void BuildTC()
    {
        prefabs = null;
        var g = GameScene<TC1.GameTC>("GameTC");
        // the lobby's info panel: rules, the tickets, claim and cancel
        g.infoPanelType = GameUtil.InfoPanelType.COMMON;
        g.wheelController = g.gameObject.AddChild<TC1.WheelController_TC>("wheelController");
        g.wheelController.wheels = Enumerable.Range(0, 3).Select(i => g.wheelController.gameObject.AddChild<RectTransform>("wheel" + i).transform).ToArray();
        // the seats are spawned from these; each writes its seat and stake, and takes a typed amount
        foreach (var name in new[] { "single", "double", "triple" })
        {
            var seat = Prefab(name + "Bet").AddComponent<TC1.Button_TC>();
            seat.gameObject.AddComponent<Image>();
            seat.inputField = seat.gameObject.AddChild<InputField>("inputField");
            if (name == "single") g.singleBetPrefab = seat.gameObject;
            else if (name == "double") g.doubleBetPrefab = seat.gameObject;
            else g.tripleBetPrefab = seat.gameObject;
        }
        g.tripleTabManager = g.gameObject.AddChild<TC1.TabsManager_TC>("tripleTabManager");
        g.tripleTabManager.tabs = Enumerable.Range(0, 10).Select(i => g.tripleTabManager.gameObject.AddChild<RectTransform>("Tab" + i).gameObject).ToArray();
        g.tripleTabManager.tabButtons = Enumerable.Range(0, 10).Select(i => g.tripleTabManager.gameObject.AddChild<Button>("TabBtn" + i)).ToArray();
        g.leftRandomButton = RandomButtons(g.gameObject, new[] { 5, 10, 20, 50 }, "L");
        g.rightRandomButton = RandomButtons(g.gameObject, new[] { 5, 10, 20, 50 }, "R");
        // row and column buttons of the double board and of the triple tab shown
        foreach (var section in new[] { TC1.GroupBtn_TC.Section.DOUBLE, TC1.GroupBtn_TC.Section.TRIPLE })
            foreach (var row in new[] { true, false })
                for (int line = 0; line < 10; line++)
                {
                    var b = g.gameObject.AddChild<TC1.GroupBtn_TC>((section == TC1.GroupBtn_TC.Section.DOUBLE ? "Double" : "Triple") + (row ? "Row" : "Col") + line);
                    b.section = section;
                    b.row = row;
                    b.line = line;
                }
        g.betChipsController = g.gameObject.AddChild<TC1.BetChipController_TC>("betChipsController");
        g.betChipsController.betChips = Chips<TC1.BetChip_TC>(g.betChipsController.gameObject, (c, v) => c.chipValue = v);
        g.scoreCard = ScoreCard<STW2.ScoreCard_STW>(g.gameObject);
        // a win badge: the seat, its stake and its win
        foreach (var name in new[] { "betSlotInfo", "betSlotInfoR" })
        {
            var p = Prefab(name);
            foreach (var t in new[] { "NumberTxt", "PlayForTxt", "WinTxt" }) p.AddChild<Text>(t);
            if (name == "betSlotInfo") g.betSlotInfoPrefab = p;
            else g.betSlotInfoRPrefab = p;
        }
        g.totalPlayInfoPrefab = Prefab("totalPlayInfo");
        g.totalPlayInfoRPrefab = Prefab("totalPlayInfoR");
        g.winParticlePrefab = Prefab("winParticle");
    }

    /// <summary>
    /// The seats "00".."(tens-1)3" of TFC1/TWC1 in betBtnContainer, and their group buttons: a row takes the seats
    /// of one units digit, a column those of one tens digit.
    /// </summary>
    static TSeat[] Board<TSeat, TGroup>(GameObject game, int tens, Action<TGroup, string[], bool, int> group) where TSeat : Component where TGroup : Component
    {
        var container = game.AddChild<RectTransform>("betBtnContainer").gameObject;
        var seats = Enumerable.Range(0, tens).SelectMany(t => Enumerable.Range(0, 4).Select(u => t + "" + u)).ToArray();
        for (int u = 0; u < 4; u++) group(game.AddChild<TGroup>("Row" + u), seats.Where(s => s[1] - '0' == u).ToArray(), true, u);
        for (int t = 0; t < tens; t++) group(game.AddChild<TGroup>("Col" + t), seats.Where(s => s[0] - '0' == t).ToArray(), false, t);
        return seats.Select(s => container.AddChild<TSeat>(s)).ToArray();
    }

    // a random-bet button per count of seats it picks; with a side ("L" double, "R" triple on TC1) it says so on a RandomButton_STW
    static Button[] RandomButtons(GameObject game, int[] counts, string side)
    {
        return counts.Select(n =>
        {
            var b = game.AddChild<Button>("Random" + side + n);
            if (side != null) b.gameObject.AddComponent<STW2.RandomButton_STW>().totalButtons = n;
            return b;
        }).ToArray();
    }

    // the chips, one per value (ChipValues unless given), named "Chip<value>"
    static T[] Chips<T>(GameObject parent, Action<T, int> value, int[] values = null) where T : Component
    {
        return (values ?? ChipValues).Select(v =>
        {
            var c = parent.AddChild<T>("Chip" + v);
            value(c, v);
            return c;
        }).ToArray();
    }

    // the last ten results, newest first
    static T ScoreCard<T>(GameObject game) where T : STW2.ScoreCard_STW
    {
        var card = game.AddChild<T>("scoreCard");
        card.gamePlayHis = Enumerable.Range(0, 10).Select(i => card.gameObject.AddChild<RectTransform>("His" + i).transform).ToArray();
        return card;
    }

    // the scene being built's inactive "Prefabs" root: a prefab is an active object under it, so only its copies show
    static GameObject prefabs;

    static GameObject Prefab(string name)
    {
        if (prefabs == null)
        {
            prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
        }
        var go = new GameObject(name);
        go.transform.SetParent(prefabs.transform, false);
        return go;
    }
}
