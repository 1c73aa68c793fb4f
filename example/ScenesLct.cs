// The start's scenes of LCT (GameLC10, GameLC12_1: ten seats "1".."10" and slot reels), RK1 (RK1), SC1 (GameSC: 16 seats
// "00".."33" with row and column groups) and STW2 (GameSTW2, GameSTW: a wheel of seats "0".."9").
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // these games find their game through GetComponentInParent while UIManager initialises them, so their scenes
    // hold the game object active
    static T ActiveGame<T>(string scene) where T : Component
    {
        var g = GameScene<T>(scene);
        g.gameObject.SetActive(true);
        return g;
    }

    static partial void RegisterLct()
    {
        EngineHost.RegisterScene("GameLC10", s => BuildLCT("GameLC10"));
        EngineHost.RegisterScene("GameLC12_1", s => BuildLCT("GameLC12_1"));
        EngineHost.RegisterScene("RK1", s => BuildRK());
        EngineHost.RegisterScene("GameSC", s => BuildSC());
        EngineHost.RegisterScene("GameSTW2", s => BuildSTW("GameSTW2"));
        EngineHost.RegisterScene("GameSTW", s => BuildSTW("GameSTW"));
    }

    // the game's own info panel: its ticket rows, a line of text each, pick their ticket when clicked
    static T StwInfoPanel<T>(GameObject game) where T : STW2.InfoPanel_STW
    {
        var panel = game.AddChild<T>("infoPanel");
        panel.historyRowPrefab = Prefab("historyRow");
        panel.historyRowPrefab.AddComponent<Text>();
        panel.historyRowPrefab.AddComponent<HistoryItem>();
        return panel;
    }

    static void BuildLCT(string scene)
    {
        prefabs = null;
        var g = ActiveGame<LCT.GameLCT>(scene);
        g.infoPanel = StwInfoPanel<LCT.InfoPanel_LCT>(g.gameObject);
        g.gameObject.AddComponent<STW2.AudioManager_STW>();
        // seats "1".."10" in a grid; a seat's stake shows in child 1's child 0
        g.betButtonContainer = g.gameObject.AddChild<GridLayoutGroup>("betButtonContainer").transform;
        g.betButtons = Enumerable.Range(1, 10).Select(i =>
        {
            var b = g.betButtonContainer.gameObject.AddChild<Button>(i.ToString());
            b.gameObject.AddComponent<Image>();
            b.gameObject.AddComponent<LCT.ButtonLCT>();
            return b;
        }).ToArray();
        // rows of the three-row grid
        for (int r = 1; r <= 3; r++)
            g.gameObject.AddChild<LCT.GroupBtnLCT>("R" + r).ConnectButtons = Enumerable.Range(1, 10).Where(i => (i - 1) % 3 == r - 1).Select(i => i.ToString()).ToArray();
        g.secLeftRandom = RandomButtons(g.gameObject, new[] { 2, 4, 6, 8 }, null);
        g.numbersSprite = Art("number", 10);
        g.powerValSprite = Art("power", 5);
        g.betChipsController = g.gameObject.AddChild<LCT.BetChipController_LCT>("betChipsController");
        g.betChipsController.betChips = Chips<LCT.BetChip_LCT>(g.betChipsController.gameObject, (c, v) => c.chipValue = v);
        g.scoreCard = ScoreCard<STW2.ScoreCard_STW>(g.gameObject);
    }

    // a seat of RK1 and STW2: child 0 holds the stake at child 1, child 1 the seat label at child 0, child 2 a typed amount
    static GameObject WheelSeat(GameObject seat)
    {
        seat.AddComponent<Image>();
        var stake = seat.AddChild<RectTransform>("stake").gameObject;
        stake.AddChild<Image>("chip");
        stake.AddChild<Text>("value");
        seat.AddChild<Image>("seatBG").gameObject.AddChild<Text>("label");
        seat.AddChild<InputField>("inputField");
        return seat;
    }

    static void BuildRK()
    {
        prefabs = null;
        var g = ActiveGame<RK1.GameRK>("RK1");
        g.infoPanel = StwInfoPanel<STW2.InfoPanel_STW>(g.gameObject);
        var container = g.gameObject.AddChild<RectTransform>("singleBtnContainer");
        g.singleBtnContainer = container;
        g.betButtonsList = Enumerable.Range(0, 10).Select(i =>
        {
            var b = container.gameObject.AddChild<RK1.Button_RK>(i.ToString());
            WheelSeat(b.gameObject);
            return b.GetComponent<Button>();
        }).ToArray();
        g.randomButton = RandomButtons(g.gameObject, new[] { 2, 4, 6, 8 }, "");
        g.betChipsController = g.gameObject.AddChild<RK1.BetChipController_RK>("betChipsController");
        g.betChipsController.betChips = Chips<RK1.BetChip_RK>(g.betChipsController.gameObject, (c, v) => c.chipValue = v);
        g.scoreCard = ScoreCard<STW2.ScoreCard_STW>(g.gameObject);
    }

    static void BuildSTW(string scene)
    {
        prefabs = null;
        var g = ActiveGame<STW2.GameSTW>(scene);
        g.infoPanel = StwInfoPanel<STW2.InfoPanel_STW>(g.gameObject);
        // seats "0".."9" are spawned from it into singleBtnContainer
        g.singleBetPrefab = WheelSeat(Prefab("seat"));
        g.singleBetPrefab.AddComponent<STW2.Button_STW>();
        g.singleBtnContainer = g.gameObject.AddChild<RectTransform>("singleBtnContainer");
        g.numberColors = Enumerable.Repeat(Color.white, 10).ToArray();
        g.randomButton = RandomButtons(g.gameObject, new[] { 2, 4, 6, 8 }, "");
        g.betChipsController = g.gameObject.AddChild<STW2.BetChipController_STW>("betChipsController");
        g.betChipsController.betChips = Chips<STW2.BetChip_STW>(g.betChipsController.gameObject, (c, v) => c.chipValue = v);
        g.scoreCard = ScoreCard<STW2.ScoreCard_STW>(g.gameObject);
    }

    static void BuildSC()
    {
        prefabs = null;
        var g = ActiveGame<SC1.GameSC>("GameSC");
        g.infoPanel = StwInfoPanel<SC1.InfoPanel_SC>(g.gameObject);
        // the stake label: child 0 of a copy under each seat and group
        g.chipVPrefab = Prefab("chipV");
        g.chipVPrefab.AddComponent<Image>();
        g.chipVPrefab.AddChild<Text>("value");
        // seats "00".."33": child 1 glows when it wins, child 2 takes a typed amount
        var container = g.gameObject.AddChild<RectTransform>("betBtnContainer").gameObject;
        g.betBtnContainer = container.transform;
        var seats = Enumerable.Range(0, 4).SelectMany(t => Enumerable.Range(0, 4).Select(u => t + "" + u)).ToArray();
        g.betButton = seats.Select(s =>
        {
            var b = container.AddChild<SC1.Button_SC>(s);
            b.gameObject.AddComponent<Image>();
            b.gameObject.AddChild<Text>("label");
            b.gameObject.AddChild<SC1.BtnSpriteChange_SC>("glow");
            b.gameObject.AddChild<InputField>("inputField");
            return b;
        }).ToArray();
        // row u takes the seats ending in u, column t those starting with t
        SC1.GroupBtn_SC Group(string name, bool row, int i)
        {
            var b = g.gameObject.AddChild<SC1.GroupBtn_SC>(name);
            b.row = row;
            b.ConnectButtons = seats.Where(s => s[row ? 1 : 0] - '0' == i).ToArray();
            return b;
        }
        g.rowButton = Enumerable.Range(0, 4).Select(i => Group("Row" + i, true, i)).ToArray();
        g.columnButton = Enumerable.Range(0, 4).Select(i => Group("Col" + i, false, i)).ToArray();
        g.randButton = RandomButtons(g.gameObject, new[] { 4, 6, 8, 10 }, null);
        g.betChipsController = g.gameObject.AddChild<SC1.BetChipController_SC>("betChipsController");
        g.betChipsController.betChips = Chips<SC1.BetChip_SC>(g.betChipsController.gameObject, (c, v) => c.chipValue = v);
        g.scoreCard = ScoreCard<STW2.ScoreCard_STW>(g.gameObject);
    }
}
