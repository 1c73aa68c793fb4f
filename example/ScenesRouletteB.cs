// The start's scenes of the roulette tables GameR2 (room RT4), GameR4 (RT3) and GameR5 (RT2): the number seats named
// "0".."36" ("37" for double zero), the group spots named by the seats they cover, the chips, the wheel's pockets.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Registers one builder per table scene; each builds the same parts in the same order (game,
    /// audio, chip prefab, chip spots, betting table, chips, score card, wheel, info panel). The
    /// tables differ in whether they have double zero, whether cells get a glow child, and the
    /// wheel's pocket count and radius; GameR5 also gets voice clips, a spin controller and a
    /// history panel.
    /// </summary>
    static partial void RegisterRouletteB()
    {
        EngineHost.RegisterScene("GameR2", s =>
        {
            var g = RbGame<RT2.GameR2>("GameR2");
            g.gameObject.AddComponent<RT2.AudioManager_RT2>();
            g.betChipPrefab = RbPrefab(g.gameObject);
            (g.leftButtonContainer, g.midButtonContainer, g.rightButtonContainer) = RbChipSpots(g.gameObject, false);
            // Single zero and no glow child. Enum.Parse throws if a spot type such as "Connecter",
            // "C1" or "RED" is not a member name of GroupBetType, so the enum and the names made
            // in RbTable must match.
            g.buttonContainer = RbTable<RT2.Button_RT2, RT2.GroupButton_RT2>(g.gameObject, false, false, (b, seats, type) =>
            {
                b.ConnectButtons = seats;
                b._groupBetTypes = Enum.Parse<RT2.GroupButton_RT2.GroupBetType>(type);
            });
            g.betChipsController = g.gameObject.AddChild<RT2.BetChipController_RT2>("betChipsController");
            // The RouletteChips values replace the default ChipValues that Chips would otherwise
            // use.
            g.betChipsController.betChips = Chips<RT2.BetChip_RT2>(g.betChipsController.gameObject, (c, v) => c.chips = v, RouletteChips);
            g.scoreCard = g.gameObject.AddChild<RT2.ScoreCard_RT2>("scoreCard");
            // A radius of 0 puts all ten history slots at the score card's origin, because sine
            // and cosine are both multiplied by zero.
            g.scoreCard.gamePlayHis = RbSlots(g.scoreCard.gameObject, 10, 0);
            g.powerSpinImages = new[] { EngineHost.Blank<Sprite>("powerSpin1") };
            g.wheel = g.gameObject.AddChild<RT2.Wheel_RT2>("wheel");
            // 37 pockets (0 to 36) on a circle of radius 200; pocket i sits at angle 2πi/37, with
            // pocket 0 at the top.
            g.wheel.placeHolders = RbSlots(g.wheel.gameObject, 37, 200);
            g.infoPanel = RbInfoPanel<RT2.InfoPanel_RT2, RT2.Report_RT2>(g.gameObject, (p, row, r, c) =>
            {
                (p.historyItemPrefab, p.report, r.gameHistory0, r.gameHistory1) = (row, r, c[0], c[1]);
                r.reportViewBtn = r.gameObject.AddChild<Button>("reportViewBtn");
                r.reportViewBtn.onClick.AddListener(r.OnViewReultPresed);
            });
        });
        EngineHost.RegisterScene("GameR4", s =>
        {
            var g = RbGame<RT4.GameR4>("GameR4");
            g.gameObject.AddComponent<RT4.AudioManager_RT4>();
            g.betChipPrefab = RbPrefab(g.gameObject);
            (g.leftButtonContainer, g.midButtonContainer, g.rightButtonContainer) = RbChipSpots(g.gameObject, true);
            // Double zero, and each cell gets a glow image as its first child.
            g.buttonContainer = RbTable<RT4.Button_RT4, RT4.GroupButton_RT4>(g.gameObject, true, true, (b, seats, type) =>
            {
                b.ConnectButtons = seats;
                b._groupBetTypes = Enum.Parse<RT4.GroupButton_RT4.GroupBetType>(type);
            });
            g.betChipsController = g.gameObject.AddChild<RT4.BetChipController_RT4>("betChipsController");
            g.betChipsController.betChips = Chips<RT4.BetChip_RT4>(g.betChipsController.gameObject, (c, v) => c.chips = v, RouletteChips);
            g.scoreCard = g.gameObject.AddChild<RT4.ScoreCard_RT4>("scoreCard");
            g.scoreCard.gamePlayHis = RbSlots(g.scoreCard.gameObject, 10, 0);
            g.powerSpinImages = new[] { EngineHost.Blank<Sprite>("powerSpin1") };
            g.wheel = g.gameObject.AddChild<RT4.Wheel_RT4>("wheel");
            // 38 pockets, so seat 37 (double zero) has its own slot, on a radius of 180.
            g.wheel.placeHolders = RbSlots(g.wheel.gameObject, 38, 180);
            g.infoPanel = RbInfoPanel<RT4.InfoPanel_RT4, RT4.Report_RT4>(g.gameObject, (p, row, r, c) =>
            {
                (p.historyItemPrefab, p.report, r.gameHistory0, r.gameHistory1) = (row, r, c[0], c[1]);
                r.reportViewBtn = r.gameObject.AddChild<Button>("reportViewBtn");
                r.reportViewBtn.onClick.AddListener(r.OnViewReultPresed);
            });
        });
        EngineHost.RegisterScene("GameR5", s =>
        {
            var g = RbGame<RT5.GameR5>("GameR5");
            // the voice says the result: a clip a number, 37 for double zero
            g.gameObject.AddComponent<RT5.AudioManager_RT5>().numberClips = Enumerable.Range(0, 38).Select(n => EngineHost.Blank<AudioClip>("number" + n)).ToArray();
            g.betChipPrefab = RbPrefab(g.gameObject);
            // Added to the template, so every stack copied from it carries the highlight
            // component.
            g.betChipPrefab.AddComponent<RT5.BetHightlight_RT5>();
            (g.leftButtonContainer, g.midButtonContainer, g.rightButtonContainer) = RbChipSpots(g.gameObject, true);
            // Double zero, but the cells have no glow child.
            g.buttonContainer = RbTable<RT5.Button_RT5, RT5.GroupButton_RT5>(g.gameObject, true, false, (b, seats, type) =>
            {
                b.ConnectButtons = seats;
                b._groupBetTypes = Enum.Parse<RT5.GroupButton_RT5.GroupBetType>(type);
            });
            g.betChipsController = g.gameObject.AddChild<RT5.BetChipController_RT5>("betChipsController");
            g.betChipsController.betChips = Chips<RT5.BetChip_RT5>(g.betChipsController.gameObject, (c, v) => c.chips = v, RouletteChips);
            g.scoreCard = g.gameObject.AddChild<RT5.ScoreCard_RT5>("scoreCard");
            g.scoreCard.gamePlayHis = RbSlots(g.scoreCard.gameObject, 10, 0);
            g.powerSpinImages = new[] { EngineHost.Blank<Sprite>("powerSpin1") };
            g.wheel = g.gameObject.AddChild<RT5.Wheel_RT5>("wheel");
            g.wheel.placeHolders = RbSlots(g.wheel.gameObject, 38, 130);
            var spin = g.gameObject.AddChild<RT5.SpinWheelRoulette_RT5>("spinWheelCtrl");
            g.spinWheelCtrl = spin.gameObject;
            // Range(0, 37) gives the prizes 0 to 36, while gameItemNumber gets 0 to 37 including
            // double zero.
            spin.prize = Enumerable.Range(0, 37).ToList();
            spin.gameItemNumber = Enumerable.Range(0, 38).ToArray();
            spin.placeHolders = RbSlots(spin.gameObject, 37, 130);
            // Two path points at radius 150: slot 0 at (0, 150) and slot 1 at angle π, which is
            // about (0, −150).
            spin.ballmovePath = RbSlots(spin.gameObject, 2, 150);
            spin.animationCurves = new List<AnimationCurve> { new AnimationCurve() };
            // the rounds played here (rows under the container's first grandchild), and a button to the tickets and report
            var history = g.gameObject.AddChild<RT5.GameHistoryPanel_RT5>("gameHistoryPanel");
            g.gameHistoryPanel = history.gameObject;
            var prefabs = g.gameObject.AddChild<RectTransform>("prefabs").gameObject;
            // The container is inactive, so the history row template under it never shows on
            // screen.
            prefabs.SetActive(false);
            history.gameHistoryPrefab = prefabs.AddChild<RectTransform>("gameHistoryPrefab").gameObject;
            foreach (var t in new[] { "SNOTxt", "GameIdTxt", "ResultTxt", "BetTxt", "WonTxt" }) history.gameHistoryPrefab.AddChild<Text>(t);
            // The lambda reads g.infoPanel when the button is clicked, not now. This matters
            // because infoPanel is only assigned on the next statement.
            history.gameObject.AddChild<Button>("ticketsBtn").onClick.AddListener(() => g.infoPanel.OnHistoryPressed(false));
            g.infoPanel = RbInfoPanel<RT5.InfoPanel_RT5, RT5.Report_RT5>(g.gameObject, (p, row, r, c) =>
            {
                (p.historyItemPrefab, p.report, r.gameHistory0, r.gameHistory1) = (row, r, c[0], c[1]);
                r.reportViewBtn = r.gameObject.AddChild<Button>("reportViewBtn");
                r.reportViewBtn.onClick.AddListener(r.OnViewReultPresed);
            });
        });
    }

    // these tables are active when loaded: InitGame selects a chip, which finds its game with GetComponentInParent
    static T RbGame<T>(string scene) where T : Component
    {
        var g = GameScene<T>(scene);
        // The game object must be active before InitGame runs, because the chip it selects looks
        // up its game with GetComponentInParent.
        g.gameObject.SetActive(true);
        return g;
    }

    // the chip stack a seat or spot copies: an image with its total's text
    static GameObject RbPrefab(GameObject game)
    {
        var p = game.AddChild<Image>("betChipPrefab").gameObject;
        p.AddChild<Text>("chipTxt");
        // The template stays hidden; only the stacks placed on the table are meant to show.
        p.SetActive(false);
        return p;
    }

    // where each seat's chips sit: " (n)" under the left (0, 00, 1-12), mid (13-24) and right (25-36) containers
    static (Transform, Transform, Transform) RbChipSpots(GameObject game, bool doubleZero)
    {
        // The array keeps the order left, mid, right, so indexes 0, 1 and 2 pick those containers
        // below.
        var c = new[] { "leftButtonContainer", "midButtonContainer", "rightButtonContainer" }.Select(n => game.AddChild<RectTransform>(n)).ToArray();
        // Each number's spot goes by its value: 0 to 12 go left, 13 to 24 mid, 25 to 36 right, and
        // 37 (double zero) goes left beside 0. So 12 ends up left and 13 mid.
        foreach (int n in Enumerable.Range(0, doubleZero ? 38 : 37))
            c[n <= 12 || n == 37 ? 0 : n <= 24 ? 1 : 2].gameObject.AddChild<RectTransform>(" (" + n + ")");
        return (c[0], c[1], c[2]);
    }

    /// <summary>
    /// The betting table: a cell a number (its glow image, first child where glowChild), holding the seat button named
    /// by the number; then the group spots, named by their seats: splits, streets, corners, lines, the zero spots,
    /// the columns C1-C3, the dozens R1-R3, halves FH/SH, RED, BLACK, ODD, EVEN.
    /// </summary>
    static Transform RbTable<TSeat, TGroup>(GameObject game, bool doubleZero, bool glowChild, Action<TGroup, string[], string> group)
        where TSeat : Component where TGroup : Component
    {
        var table = game.AddChild<RectTransform>("buttonContainer");
        foreach (int n in Enumerable.Range(0, doubleZero ? 38 : 37))
        {
            var cell = table.gameObject.AddChild<Image>("cell" + n).gameObject;
            // The glow is added before the button, which makes it the cell's first child.
            if (glowChild) cell.AddChild<Image>("glow");
            // The button's name is the bare number, so seats can be looked up by the strings given
            // to the group spots.
            cell.AddChild<Button>(n.ToString()).gameObject.AddComponent<TSeat>();
        }
        var spots = new List<(int[] seats, string type)>();
        for (int n = 1; n <= 36; n++)
        {
            // Side splits n and n+1, skipped when n is a multiple of 3 (the end of its street):
            // 1-2 and 2-3, but none from 3. This gives 24 spots.
            if (n % 3 != 0) spots.Add((new[] { n, n + 1 }, "Connecter"));
            // Splits with the next street: 1-4 up to 33-36, 33 in all.
            if (n <= 33) spots.Add((new[] { n, n + 3 }, "Connecter"));
            // Streets start at 1, 4, …, 34: 12 of them.
            if (n % 3 == 1) spots.Add((new[] { n, n + 1, n + 2 }, "Connecter"));
            // Corners use the same two positions per street, up to 32, which gives 32-33-35-36.
            // That makes 22.
            if (n % 3 != 0 && n <= 32) spots.Add((new[] { n, n + 1, n + 3, n + 4 }, "Connecter"));
            // Six-lines from 1-6 to 31-36: 11 of them.
            if (n % 3 == 1 && n <= 31) spots.Add((Enumerable.Range(n, 6).ToArray(), "Connecter"));
        }
        // Zero spots follow the layout: with double zero, 37 stands for 00 and shares splits and
        // baskets with 0; otherwise 0 pairs with 1, 2 and 3.
        spots.AddRange((doubleZero
            ? new[] { new[] { 0, 1 }, new[] { 0, 2 }, new[] { 37, 2 }, new[] { 37, 3 }, new[] { 0, 37 }, new[] { 0, 1, 2 }, new[] { 37, 2, 3 }, new[] { 0, 37, 1, 2, 3 } }
            : new[] { new[] { 0, 1 }, new[] { 0, 2 }, new[] { 0, 3 }, new[] { 0, 1, 2 }, new[] { 0, 2, 3 }, new[] { 0, 1, 2, 3 } })
            .Select(s => (s, "Connecter")));
        var numbers = Enumerable.Range(1, 36).ToArray();
        var red = new[] { 1, 3, 5, 7, 9, 12, 14, 16, 18, 19, 21, 23, 25, 27, 30, 32, 34, 36 };
        for (int i = 0; i < 3; i++)
        {
            // (i+1)%3 picks the remainder: i=0 gives remainder 1 (1, 4, …, 34) as C1, i=1 gives
            // remainder 2 as C2, and i=2 gives remainder 0 (3, …, 36) as C3.
            spots.Add((numbers.Where(n => n % 3 == (i + 1) % 3).ToArray(), "C" + (i + 1)));
            // Dozens: R1 is 1-12, R2 is 13-24, R3 is 25-36.
            spots.Add((numbers.Skip(12 * i).Take(12).ToArray(), "R" + (i + 1)));
        }
        spots.Add((numbers.Take(18).ToArray(), "FH"));
        spots.Add((numbers.Skip(18).ToArray(), "SH"));
        spots.Add((red, "RED"));
        // The 18 numbers from 1 to 36 that are not red; 0 and 37 are in neither color.
        spots.Add((numbers.Except(red).ToArray(), "BLACK"));
        spots.Add((numbers.Where(n => n % 2 == 1).ToArray(), "ODD"));
        spots.Add((numbers.Where(n => n % 2 == 0).ToArray(), "EVEN"));
        foreach (var (seats, type) in spots)
        {
            // A "Connecter" spot is named by its seats joined with dashes, such as "1-2" or
            // "0-37-1-2-3". Every other spot is named by its type.
            var spot = table.gameObject.AddChild<Image>(type == "Connecter" ? string.Join("-", seats) : type).gameObject.AddComponent<TGroup>();
            // Seats are passed as strings, which match the seat buttons' names.
            group(spot, seats.Select(n => n.ToString()).ToArray(), type);
        }
        return table;
    }

    // n slots (score card entries, wheel pockets, ball path points) on a circle of the given radius
    static Transform[] RbSlots(GameObject parent, int n, float radius)
    {
        return Enumerable.Range(0, n).Select(i =>
        {
            var t = parent.AddChild<RectTransform>("slot" + i);
            // The angle goes from 0 toward 2π. With sine on x and cosine on y, slot 0 sits at the
            // top and later slots move toward +x first; for n=4, slot 1 is at (radius, 0).
            float a = 2 * MathF.PI * i / n;
            t.localPosition = new Vector3(radius * Mathf.Sin(a), radius * Mathf.Cos(a), 0);
            return (Transform)t;
        }).ToArray();
    }

    // the info panel, closed, with its ticket row and the report (date pickers hold their picker as first child)
    static TPanel RbInfoPanel<TPanel, TReport>(GameObject game, Action<TPanel, GameObject, TReport, CalendarController[]> set)
        where TPanel : Component where TReport : Component
    {
        var panel = game.AddChild<TPanel>("infoPanel");
        var row = panel.gameObject.AddChild<HistoryItem>("historyItemPrefab").gameObject;
        // The template row is hidden so that only the rows copied from it show.
        row.SetActive(false);
        var r = panel.gameObject.AddChild<TReport>("report");
        set(panel, row, r, new[] { "gameHistory0", "gameHistory1" }.Select(n =>
        {
            var c = r.gameObject.AddChild<CalendarController>(n);
            c.gameObject.AddChild<RectTransform>("picker");
            return c;
        }).ToArray());
        // The panel starts closed; it is deactivated only after set has wired everything.
        panel.gameObject.SetActive(false);
        return panel;
    }
}
