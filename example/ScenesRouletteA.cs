// The roulette-a game scenes: GameR1 (AmericanRoulette.GameR, room RT5), GameR6 (EuropeanRoulette2.GameR, rooms RT6
// and RT7) and GameR3 (RT3.GameR3, room RT1). A cell per number holds the seat button (named by its number) and its
// amount field; the group buttons are named after the seats they join; the arrays hold what the code indexes. The
// game objects are active: InitGame reaches the game through GetComponentInParent, which sees active objects only.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterRouletteA()
    {
        EngineHost.RegisterScene("GameR1", s => BuildAmerican());
        EngineHost.RegisterScene("GameR6", s => BuildEuropean2());
        EngineHost.RegisterScene("GameR3", s => BuildRT3());
    }

    // chip denominations and the wheel's ball radius at its last speed (Wheel_RT waits for the ball on the number)
    static readonly int[] RouletteChips = { 10, 50, 100, 500, 1000, 5000 };
    /// <summary>
    /// Radius, in local units, of the circle that Pockets lays the wheel's pockets on.
    /// </summary>
    const float BallRadius = 130;

    /// <summary>
    /// American table: 38 seats, where seat 37 stands for 00, so every per-number array here
    /// (clips, win images, pockets, spin prizes) has 38 entries.
    /// </summary>
    static void BuildAmerican()
    {
        var g = GameScene<AmericanRoulette.GameR>("GameR1");
        var go = g.gameObject;
        go.AddComponent<AmericanRoulette.AudioManager_RT>().numberClips = Blanks<AudioClip>(38);
        // The tuple's fields are, in order, the table, the Left, Mid and Right containers and the
        // seat components; the next line deconstructs it in that order.
        var t = RouletteTable<AmericanRoulette.Button_RT>(go, 38);
        (g.buttonContainer, g.leftButtonContainer, g.midButtonContainer, g.rightButtonContainer, g.BetButtons) = t;
        // Each group's int type is cast to the game's own GroupBetType, so the enum values must
        // match the numbers RouletteGroups hands out.
        foreach (var (name, seats, type) in RouletteGroups())
        {
            var b = g.buttonContainer.gameObject.AddChild<AmericanRoulette.GroupButton_RT>(name);
            b.ConnectButtons = seats;
            b._groupBetTypes = (AmericanRoulette.GroupButton_RT.GroupBetType)type;
        }
        g.betChipPrefab = ChipMarker<AmericanRoulette.BetHightlight_RT>(go, (m, txt) => m.chipHighLightTxt = txt);
        g.betChipsController = go.AddChild<AmericanRoulette.BetChipController_RT>("Chips");
        // RouletteChips supplies the six denominations; the lambda writes each value into the
        // chip's chips field.
        g.betChipsController.betChips = Chips<AmericanRoulette.BetChip_RT>(g.betChipsController.gameObject, (c, v) => c.chips = v, RouletteChips);
        // One sprite per denomination, sized from RouletteChips so the two stay the same length.
        g.selectChipsSprites = Blanks<Sprite>(RouletteChips.Length);
        g.winImages = Blanks<Sprite>(38);
        g.powerSpinImages = Blanks<Sprite>(1);
        g.Result = go.AddChild<RectTransform>("ResultPanel").gameObject.AddChild<Text>("Result");
        g.winNumberI = go.AddChild<RectTransform>("WinTray").gameObject.AddChild<Image>("winNumberI");
        g.scoreCard = go.AddChild<AmericanRoulette.ScoreCard_RT>("ScoreCard");
        g.scoreCard.gamePlayHis = Rows(g.scoreCard.gameObject, 10);
        g.wheel = go.AddChild<AmericanRoulette.Wheel_RT>("Wheel");
        g.wheel.placeHolders = Pockets(g.wheel.gameObject, 38);
        g.wheel.ball = g.wheel.gameObject.AddChild<AmericanRoulette.Ball_RT>("Ball");
        var spin = go.AddChild<AmericanRoulette.SpinWheelRoulette_RT>("SpinWheel");
        g.spinWheelCtrl = spin.gameObject;
        (spin.prize, spin.gameItemNumber, spin.placeHolders) = (Enumerable.Range(0, 38).ToList(), Enumerable.Range(0, 38).ToArray(), g.wheel.placeHolders);
        spin.ball = spin.gameObject.AddChild<RectTransform>("SpinBall");
        g.bonusSlot = go.AddChild<AmericanRoulette.BonusSlot>("BonusSlot");
        // A one-element position array.
        g.bonusSlot.pos = new int[1];
        g.infoPanel = go.AddChild<AmericanRoulette.InfoPanel_RT>("InfoPanel");
        g.infoPanel.report = RouletteReport<AmericanRoulette.Report_RT>(g.infoPanel.gameObject, r => r.OnViewReultPresed);
        g.infoPanel.historyItemPrefab = HistoryRow(g.infoPanel.gameObject);
        // Activated only after every reference is set, so InitGame's GetComponentInParent lookups
        // find a complete, active game.
        go.SetActive(true);
    }

    static void BuildEuropean2()
    {
        var g = GameScene<EuropeanRoulette2.GameR>("GameR6");
        var go = g.gameObject;
        go.AddComponent<EuropeanRoulette2.AudioManager_RT>().numberClips = Blanks<AudioClip>(37);
        var t = RouletteTable<EuropeanRoulette2.Button_RT>(go, 37);
        (g.buttonContainer, g.leftButtonContainer, g.midButtonContainer, g.rightButtonContainer, g.BetButtons) = t;
        foreach (var (name, seats, type) in RouletteGroups())
        {
            var b = g.buttonContainer.gameObject.AddChild<EuropeanRoulette2.GroupButton_RT>(name);
            b.ConnectButtons = seats;
            b._groupBetTypes = (EuropeanRoulette2.GroupButton_RT.GroupBetType)type;
        }
        g.betChipPrefab = ChipMarker<EuropeanRoulette2.BetHightlight_RT>(go, (m, txt) => m.chipHighLightTxt = txt);
        g.betChipsController = go.AddChild<EuropeanRoulette2.BetChipController_RT>("Chips");
        g.betChipsController.betChips = Chips<EuropeanRoulette2.BetChip_RT>(g.betChipsController.gameObject, (c, v) => c.chips = v, RouletteChips);
        g.selectChipsSprites = Blanks<Sprite>(RouletteChips.Length);
        g.winImages = Blanks<Sprite>(37);
        g.powerSpinImages = Blanks<Sprite>(1);
        g.Result = go.AddChild<RectTransform>("ResultPanel").gameObject.AddChild<Text>("Result");
        g.winNumberI = go.AddChild<RectTransform>("WinTray").gameObject.AddChild<Image>("winNumberI");
        g.scoreCard = go.AddChild<EuropeanRoulette2.ScoreCard_RT>("ScoreCard");
        g.scoreCard.gamePlayHis = Rows(g.scoreCard.gameObject, 10);
        g.wheel = go.AddChild<EuropeanRoulette2.Wheel_RT>("Wheel");
        g.wheel.placeHolders = Pockets(g.wheel.gameObject, 37);
        g.wheel.ball = g.wheel.gameObject.AddChild<EuropeanRoulette2.Ball_RT>("Ball");
        var spin = go.AddChild<EuropeanRoulette2.SpinWheelRoulette_RT>("SpinWheel");
        g.spinWheelCtrl = spin.gameObject;
        (spin.prize, spin.gameItemNumber, spin.placeHolders) = (Enumerable.Range(0, 37).ToList(), Enumerable.Range(0, 37).ToArray(), g.wheel.placeHolders);
        spin.ball = spin.gameObject.AddChild<RectTransform>("SpinBall");
        g.bonusSlot = go.AddChild<AmericanRoulette.BonusSlot>("BonusSlot");
        g.bonusSlot.pos = new int[1];
        g.infoPanel = go.AddChild<EuropeanRoulette2.InfoPanel_RT>("InfoPanel");
        g.infoPanel.report = RouletteReport<EuropeanRoulette2.Report_RT>(g.infoPanel.gameObject, r => r.OnViewReultPresed);
        g.infoPanel.historyItemPrefab = HistoryRow(g.infoPanel.gameObject);
        go.SetActive(true);
    }

    /// <summary>
    /// Differs from the other two: the seat array is dropped, there are no chip sprites or Result
    /// text, a history panel of its own is built, and the report hangs on the game rather than the
    /// info panel.
    /// </summary>
    static void BuildRT3()
    {
        var g = GameScene<RT3.GameR3>("GameR3");
        var go = g.gameObject;
        go.AddComponent<RT3.AudioManager_RT3>().numberClips = Blanks<AudioClip>(37);
        var t = RouletteTable<RT3.Button_RT3>(go, 37);
        (g.buttonContainer, g.leftButtonContainer, g.midButtonContainer, g.rightButtonContainer, _) = t;
        foreach (var (name, seats, type) in RouletteGroups())
        {
            var b = g.buttonContainer.gameObject.AddChild<RT3.GroupButton_RT3>(name);
            b.ConnectButtons = seats;
            b._groupBetTypes = (RT3.GroupButton_RT3.GroupBetType)type;
        }
        // the chip marker's highlight text sits a level deeper here
        g.betChipPrefab = ChipMarker<RT3.BetHightlight_RT3>(go, (m, txt) =>
        {
            // Inserts "Box" between Highlight and Text, giving the path Highlight/Box/Text.
            var box = txt.transform.parent.gameObject.AddChild<RectTransform>("Box");
            txt.transform.SetParent(box, false);
            m.chipHighLightTxt = txt;
        });
        g.betChipsController = go.AddChild<RT3.BetChipController_RT3>("Chips");
        g.betChipsController.betChips = Chips<RT3.BetChip_RT3>(g.betChipsController.gameObject, (c, v) => c.chips = v, RouletteChips);
        g.winImages = Blanks<Sprite>(37);
        g.powerSpinImages = Blanks<Sprite>(1);
        g.winNumberI = go.AddChild<RectTransform>("WinTray").gameObject.AddChild<Image>("winNumberI");
        g.scoreCard = go.AddChild<RT3.ScoreCard_RT3>("ScoreCard");
        g.scoreCard.gamePlayHis = Rows(g.scoreCard.gameObject, 10);
        g.wheel = go.AddChild<RT3.Wheel_RT3>("Wheel");
        g.wheel.placeHolders = Pockets(g.wheel.gameObject, 37);
        g.wheel.ball = g.wheel.gameObject.AddChild<RT3.Ball_RT3>("Ball");
        var spin = go.AddChild<RT3.SpinWheelRoulette_RT3>("SpinWheel");
        g.spinWheelCtrl = spin.gameObject;
        // spinScriptCS is the same component whose object is spinWheelCtrl.
        g.spinScriptCS = spin;
        (spin.prize, spin.gameItemNumber, spin.placeHolders) = (Enumerable.Range(0, 37).ToList(), Enumerable.Range(0, 37).ToArray(), g.wheel.placeHolders);
        spin.ball = spin.gameObject.AddChild<RectTransform>("SpinBall");
        // the game's own history panel: rows under child 0's child 0, each row's texts found by name
        var history = go.AddChild<RT3.GameHistoryPanel_RT3>("gameHistoryPanel");
        g.gameHistoryPanel = history.gameObject;
        history.gameHistoryCont = history.gameObject.AddChild<RectTransform>("gameHistoryCont").gameObject;
        history.gameHistoryCont.AddChild<RectTransform>("Viewport").gameObject.AddChild<RectTransform>("Content");
        // This local prefabs hides the class's prefabs field for the rest of the method.
        var prefabs = history.gameObject.AddChild<RectTransform>("prefabs").gameObject;
        // Inactive, so the row template under it never shows; only its copies do.
        prefabs.SetActive(false);
        history.gameHistoryPrefab = prefabs.AddChild<RectTransform>("gameHistoryPrefab").gameObject;
        foreach (var n in new[] { "SNOTxt", "GameIdTxt", "ResultTxt", "BetTxt", "WonTxt" }) history.gameHistoryPrefab.AddChild<Text>(n);
        // the printer's ticket list opens from the history panel
        history.gameObject.AddChild<Button>("ticketsBtn").onClick.AddListener(() => g.infoPanel.OnHistoryPressed(false));
        g.infoPanel = go.AddChild<RT3.InfoPanel_RT3>("InfoPanel");
        g.infoPanel.historyItemPrefab = HistoryRow(g.infoPanel.gameObject);
        // the report and the button that opens it
        var report = RouletteReport<RT3.Report_RT3>(go, r => r.OnViewReultPresed);
        // The report starts hidden and is shown through its own OnReportPressed handler when
        // reportBtn is clicked.
        go.AddChild<Button>("reportBtn").onClick.AddListener(report.OnReportPressed);
        report.gameObject.SetActive(false);
        go.SetActive(true);
    }

    /// <summary>
    /// Names run by type and index, e.g. "Sprite0" through "Sprite36".
    /// </summary>
    static T[] Blanks<T>(int n) where T : UnityEngine.Object =>
        Enumerable.Range(0, n).Select(i => EngineHost.Blank<T>(typeof(T).Name + i)).ToArray();

    /// <summary>
    /// The table "Table" (the buttonContainer): a cell "Cell n" per number holding the seat button "n" (37 is 00) and
    /// its amount field; the three containers of numbers 1-12, 13-24 and 25-36 hold each number's chip-marker place " (n)".
    /// </summary>
    static (Transform table, Transform left, Transform mid, Transform right, TSeat[] seats) RouletteTable<TSeat>(GameObject game, int count) where TSeat : Component
    {
        // Seats 0 and 37 get a cell and a seat but no chip-marker place.
        var table = game.AddChild<RectTransform>("Table");
        var cols = new[] { "Left", "Mid", "Right" }.Select(n => (Transform)table.gameObject.AddChild<RectTransform>(n)).ToArray();
        var seats = Enumerable.Range(0, count).Select(n =>
        {
            var cell = table.gameObject.AddChild<Image>("Cell" + n).gameObject;
            var seat = cell.AddChild<Button>(n.ToString()).gameObject.AddComponent<TSeat>();
            cell.AddChild<InputField>("Field");
            // (n - 1) / 12 picks the column: n = 12 gives 0 (Left), n = 13 gives 1 (Mid), n = 36
            // gives 2 (Right).
            if (n >= 1 && n <= 36) cols[(n - 1) / 12].gameObject.AddChild<RectTransform>(" (" + n + ")");
            return seat;
        }).ToArray();
        return (table, cols[0], cols[1], cols[2], seats);
    }

    /// <summary>
    /// The group seats of a roulette table, named after the seats they join ("1-2", "1-2-3", "1-2-4-5", "1-2-3-4-5-6")
    /// or their bet (dozens C1-C3, rows R1-R3, 1-18, 19-36, EVEN, ODD, RED, BLACK), with GroupBetType's value.
    /// </summary>
    static IEnumerable<(string name, string[] seats, int type)> RouletteGroups()
    {
        // The 18 red numbers; BLACK takes the other 18 of 1-36, so seat 0 is in neither.
        var red = new[] { 1, 3, 5, 7, 9, 12, 14, 16, 18, 19, 21, 23, 25, 27, 30, 32, 34, 36 };
        // Inclusive range with an optional filter: R(19, 36) gives 18 numbers.
        IEnumerable<int> R(int from, int to, Func<int, bool> where = null) => Enumerable.Range(from, to - from + 1).Where(where ?? (n => true));
        (string, string[], int) G(IEnumerable<int> ns, int type = 0, string name = null)
        {
            var seats = ns.Select(n => n.ToString()).ToArray();
            return (name ?? string.Join("-", seats), seats, type);
        }
        // Rows by remainder: R1 holds 1, 4, …, 34, and R3 (3 % 3 = 0) holds 3, 6, …, 36; types
        // 1-3.
        for (int i = 1; i <= 3; i++) yield return G(R(1, 36, n => n % 3 == i % 3), i, "R" + i);
        // Dozens C1 1-12, C2 13-24, C3 25-36, types 4-6.
        for (int i = 1; i <= 3; i++) yield return G(R(12 * i - 11, 12 * i), 3 + i, "C" + i);
        // With no name given, G joins every seat, so this group is named "1-2-3-…-18"; types 7 and
        // 8 for the two halves.
        yield return G(R(1, 18), 7);
        yield return G(R(19, 36), 8);
        yield return G(R(1, 36, n => n % 2 == 0), 9, "EVEN");
        yield return G(R(1, 36, n => n % 2 == 1), 10, "ODD");
        yield return G(red, 11, "RED");
        yield return G(R(1, 36, n => !red.Contains(n)), 12, "BLACK");
        // Horizontal splits inside a row of three: 1-2, 2-3, 4-5 …; skipping multiples of 3 keeps
        // a pair from crossing rows, giving 24 groups of type 0.
        foreach (int n in R(1, 36, n => n % 3 != 0)) yield return G(new[] { n, n + 1 });
        // Vertical splits n and n + 3: 33 groups, 1-4 through 33-36.
        foreach (int n in R(1, 33)) yield return G(new[] { n, n + 3 });
        // Streets of three from n = 1, 4, …, 34: 12 groups.
        foreach (int n in R(1, 34, n => n % 3 == 1)) yield return G(new[] { n, n + 1, n + 2 });
        // Corners n, n + 1, n + 3, n + 4 for n up to 32 that are not multiples of 3: 22 groups,
        // e.g. "1-2-4-5". In all the method yields 114 groups.
        foreach (int n in R(1, 32, n => n % 3 != 0)) yield return G(new[] { n, n + 1, n + 3, n + 4 });
        // Six-lines n to n + 5 from n = 1, 4, …, 31: 11 groups, e.g. "1-2-3-4-5-6".
        foreach (int n in R(1, 31, n => n % 3 == 1)) yield return G(R(n, n + 5));
    }

    // the inactive chip marker prefab: child 0 the amount, child 1 the highlight with its text
    static GameObject ChipMarker<T>(GameObject game, Action<T, Text> highlight) where T : Component
    {
        var m = game.AddChild<T>("betChipPrefab");
        m.gameObject.AddChild<Text>("Amount");
        // The callback receives the marker and its highlight text, so a game can re-parent the
        // text before it is stored.
        highlight(m, m.gameObject.AddChild<RectTransform>("Highlight").gameObject.AddChild<Text>("Text"));
        // Left inactive as a template; only copies are shown.
        m.gameObject.SetActive(false);
        return m.gameObject;
    }

    // score card rows: child 0 the number, 1 the time, 2 the power spin mark
    static Transform[] Rows(GameObject card, int n) => Enumerable.Range(0, n).Select(i =>
    {
        var row = card.AddChild<RectTransform>("Row" + i);
        row.gameObject.AddChild<Text>("Number");
        row.gameObject.AddChild<Text>("Time");
        row.gameObject.AddChild<Image>("Bonus");
        return (Transform)row;
    }).ToArray();

    // the wheel's pockets, on the circle the ball runs at last
    static Transform[] Pockets(GameObject wheel, int n) => Enumerable.Range(0, n).Select(i =>
    {
        var p = wheel.AddChild<RectTransform>("Pocket" + i);
        // Pockets are evenly spaced counterclockwise from the +x axis: with n = 38, pocket 0 sits
        // at (130, 0) and pocket 19 at (-130, 0).
        double a = 2 * Math.PI * i / n;
        p.localPosition = new Vector3((float)Math.Cos(a) * BallRadius, (float)Math.Sin(a) * BallRadius, 0);
        return (Transform)p;
    }).ToArray();

    // the report under the info panel: two calendars (child 0 their picker) and the view button, which asks for the
    // chosen range; choosing a date makes it clickable
    static T RouletteReport<T>(GameObject panel, Func<T, Action> view) where T : Component
    {
        var r = panel.AddChild<T>("Report");
        var (c0, c1, viewBtn) = (r.gameObject.AddChild<CalendarController>("From"), r.gameObject.AddChild<CalendarController>("To"), r.gameObject.AddChild<Button>("View"));
        // Set by field name through reflection, so T must declare public instance fields
        // gameHistory0, gameHistory1 and reportViewBtn; otherwise GetField returns null and
        // SetValue throws.
        typeof(T).GetField("gameHistory0").SetValue(r, c0);
        typeof(T).GetField("gameHistory1").SetValue(r, c1);
        typeof(T).GetField("reportViewBtn").SetValue(r, viewBtn);
        // view(r) is evaluated at click time, so the handler bound is whatever the delegate picks
        // on the built report.
        viewBtn.onClick.AddListener(() => view(r)());
        foreach (var c in new[] { c0, c1 })
        {
            c.gameObject.AddChild<RectTransform>("Picker");
            foreach (var b in new[] { "dateBtn", "prevBtn", "nextBtn" })
            {
                var btn = c.gameObject.AddChild<Button>(b);
                // The same reflection on CalendarController requires public fields named dateBtn,
                // prevBtn and nextBtn.
                typeof(CalendarController).GetField(b).SetValue(c, btn);
                // Any of the six calendar buttons makes the view button clickable.
                btn.onClick.AddListener(() => viewBtn.interactable = true);
            }
        }
        return r;
    }

    // the inactive ticket row prefab of the info panel's history
    static GameObject HistoryRow(GameObject panel)
    {
        // Kept inactive so only its copies appear as rows.
        var row = panel.AddChild<HistoryItem>("historyItemPrefab").gameObject;
        row.SetActive(false);
        return row;
    }
}
