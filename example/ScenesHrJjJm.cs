// The start's scenes of HR1 (GameTez), JJ1 (GameJJ) and JM1 (GameJM): the seat, group and random buttons named as
// the games name their seats, the chips, horses and score slots they index; the blank-content rule fills the rest.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterHrJjJm()
    {
        EngineHost.RegisterScene("GameTez", s => BuildTez());
        EngineHost.RegisterScene("GameJJ", s => BuildJJ());
        EngineHost.RegisterScene("GameJM", s => BuildJM());
    }

    static string[] DigitsHJ => Enumerable.Range(0, 10).Select(i => i.ToString()).ToArray();

    // a seat button as Button_TZ/_JJ/_JM reach it: child 0 holds the value text, child 1 the label (or, on JJ1, the
    // background that flashes), child 2 the input field
    static T SeatHJ<T>(GameObject parent, string seat) where T : Component
    {
        var b = parent.AddChild<T>(seat);
        b.gameObject.AddChild<RectTransform>("value");
        b.gameObject.AddChild<RectTransform>("label");
        b.gameObject.AddChild<InputField>("input");
        return b;
    }

    static void BuildTez()
    {
        var game = GameScene<HR1.GameTez>("GameTez");
        var go = game.gameObject;
        game.bettingSection = go.AddChild<RectTransform>("bettingSection").gameObject;
        game.betButton = DigitsHJ.Select(s => SeatHJ<HR1.Button_TZ>(game.bettingSection, s)).ToArray();
        // ten horses, one a seat; horse n runs for seat n % 10
        game.horselist = Enumerable.Range(1, 10).Select(i => new HR1.HorseData { horseName = i.ToString(), horseImg = EngineHost.Blank<Sprite>("horse" + i) }).ToArray();
        game.trackSection = go.AddChild<HR1.TrackController>("trackSection");
        game.trackSection.horses = Enumerable.Range(1, 10).Select(i => game.trackSection.gameObject.AddChild<HR1.Horse>("horse" + i)).ToArray();
        game.betChipsController = go.AddChild<HR1.BetChipController_TZ>("betChipsController");
        game.betChipsController.betChips = Chips<HR1.BetChip_TZ>(game.betChipsController.gameObject, (c, v) => c.chipValue = v);
        game.scoreCard = ScoreCard<STW2.ScoreCard_STW>(go);
    }

    static void BuildJJ()
    {
        var game = GameScene<JJ1.GameJJ>("GameJJ");
        var go = game.gameObject;
        // the lobby's common info panel: rules, and on a printer the tickets, loaded from the server, to claim or cancel
        game.infoPanelType = GameUtil.InfoPanelType.COMMON;
        var board = go.AddChild<RectTransform>("betBtnContainer");
        game.betBtnContainer = board;
        game.betButton = Enumerable.Range(0, 3).SelectMany(r => Enumerable.Range(0, 4).Select(c => r + "" + c))
            .Select(s => SeatHJ<JJ1.Button_JJ>(board.gameObject, s)).ToArray();
        foreach (var b in game.betButton) b.transform.GetChild(1).gameObject.AddComponent<JJ1.BtnSpriteChange_JJ>();
        // a "row" button (row = true) takes seats 0t, 1t, 2t; a column button seats t0..t3
        JJ1.GroupBtn_JJ Group(string name, bool row, int tab, string[] seats)
        {
            var g = go.AddChild<JJ1.GroupBtn_JJ>(name);
            g.row = row;
            g.tab = tab;
            g.ConnectButtons = seats;
            return g;
        }
        game.rowButton = Enumerable.Range(0, 4).Select(t => Group("row" + t, true, t, Enumerable.Range(0, 3).Select(i => i + "" + t).ToArray())).ToArray();
        game.columnButton = Enumerable.Range(0, 3).Select(t => Group("column" + t, false, t, Enumerable.Range(0, 4).Select(i => t + "" + i).ToArray())).ToArray();
        game.randButton = new[] { 2, 4, 6, 8 }.Select(n => go.AddChild<Button>("random" + n)).ToArray();
        game.betChipsController = go.AddChild<JJ1.BetChipController_JJ>("betChipsController");
        game.betChipsController.betChips = Chips<JJ1.BetChip_JJ>(game.betChipsController.gameObject, (c, v) => c.chipValue = v);
        game.scoreCard = go.AddChild<JJ1.ScoreCard_JJ>("scoreCard");
        game.scoreCard.gamePlayHis = Slots(game.scoreCard.gameObject, 10);
    }

    static void BuildJM()
    {
        var game = GameScene<JM1.GameJM>("GameJM");
        var go = game.gameObject;
        go.AddComponent<JM1.AudioManager_JM>();
        // its own info panel (InfoPanelType.UNIQUE), not the lobby's
        game.infoPanel = go.AddChild<InfoPanel>("infoPanel");
        var board = go.AddChild<RectTransform>("board").gameObject;
        game.betButton = DigitsHJ.Select(s => SeatHJ<JM1.Button_JM>(board, s)).ToArray();
        game.betChipsController = go.AddChild<JM1.BetChipController_JM>("betChipsController");
        game.betChipsController.betChips = Chips<JM1.BetChip_JM>(game.betChipsController.gameObject, (c, v) => c.chipValue = v);
        game.scoreCard = go.AddChild<JM1.ScoreCard_JM>("scoreCard");
        game.scoreCard.gamePlayHis = Slots(game.scoreCard.gameObject, 10);
    }
}
