// The start's scenes of AB1 (GameDC_AB), ABC1 (GameABC), ABRC1 (GameABC_C) and FC1 (GameFC): the seat prefabs and
// buttons named as the games name their seats, the chips, card art and score slots they index; the blank-content
// rule fills the rest.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterCards()
    {
        EngineHost.RegisterScene("GameFC", s => BuildFC());
        EngineHost.RegisterScene("GameDC_AB", s => BuildDC_AB());
        EngineHost.RegisterScene("GameABC", s => BuildABC());
        EngineHost.RegisterScene("GameABC_C", s => BuildABC_C());
    }

    // the game object is active in its scene, as in a scene file: its chips and seats find it while it initialises
    static Sprite[] Art(string name, int n) => Enumerable.Range(0, n).Select(i => EngineHost.Blank<Sprite>(name + i)).ToArray();

    static Transform[] Slots(GameObject parent, int n) => Enumerable.Range(0, n).Select(i => parent.AddChild<RectTransform>("His" + i).transform).ToArray();

    static void BuildFC()
    {
        prefabs = null;
        var g = GameScene<FC1.GameFC>("GameFC");
        g.gameObject.SetActive(true);
        // the 52 card seats "<suit><rank>" are spawned from it into betBtnContainer
        var seat = Prefab("button").AddComponent<FC1.Button_FC>();
        seat.gameObject.AddComponent<Image>();
        seat.valueChipG = seat.gameObject.AddChild<RectTransform>("valueChipG").gameObject;
        seat.valueChipG.AddChild<Text>("value");
        g.buttonPrefab = seat.gameObject;
        // the info button opens the lobby's panel: rules, and the tickets loaded from the server to claim or cancel
        g.infoPanelType = GameUtil.InfoPanelType.COMMON;
        g.CardSuiteI = Art("suit", 4);
        g.randButton = new[] { 5, 10, 15, 20 }.Select(n => g.gameObject.AddChild<Button>("Random" + n)).ToArray();
        g.betChipsController = g.gameObject.AddChild<FC1.BetChipController_FC>("betChipsController");
        g.betChipsController.betChips = Chips<FC1.BetChip_FC>(g.betChipsController.gameObject, (c, v) => c.chipValue = v);
        g.scoreCard = g.gameObject.AddChild<FC1.ScoreCard_FC>("scoreCard");
        g.scoreCard.slots = Slots(g.scoreCard.gameObject, 10);
    }

    static void BuildDC_AB()
    {
        prefabs = null;
        var g = GameScene<AB1.GameDC_AB>("GameDC_AB");
        g.gameObject.SetActive(true);
        // a seat: child 0 the bet marker (its child 0 the win overlay), child 1 the number, child 2 the stake
        GameObject SeatPrefab(string name)
        {
            var p = Prefab(name);
            p.AddComponent<AB1.Button_DC_AB>();
            p.AddComponent<Image>();
            p.AddComponent<Animator>();
            p.AddChild<RectTransform>("marker").gameObject.AddChild<RectTransform>("won");
            p.AddChild<Text>("number").gameObject.AddComponent<Outline>();
            p.AddChild<Text>("stake");
            return p;
        }
        g.andarBetSlotPrefab = SeatPrefab("andarSlot");
        g.baharBetSlotPrefab = SeatPrefab("baharSlot");
        g.doubleBetSlotPrefabR = SeatPrefab("doubleSlotR");
        g.doubleBetSlotPrefabG = SeatPrefab("doubleSlotG");
        g.betSlotInfoPrefab = Prefab("betSlotInfo");
        g.betSlotInfoRPrefab = Prefab("betSlotInfoR");
        g.totalPlayInfoPrefab = Prefab("totalPlayInfo");
        g.totalPlayInfoRPrefab = Prefab("totalPlayInfoR");
        g.infoPanelType = GameUtil.InfoPanelType.COMMON;
        // row "3" bets on seats 30-39, column "3" on 03-93
        foreach (var row in new[] { true, false })
        {
            var lines = g.gameObject.AddChild<RectTransform>(row ? "Rows" : "Columns").gameObject;
            for (int i = 0; i < 10; i++) lines.AddChild<AB1.GroupBtn_DC_AB>(i.ToString()).row = row;
        }
        g.leftRandomButton = new[] { 5, 10, 15, 20 }.Select(n =>
        {
            var b = g.gameObject.AddChild<Button>("Random" + n);
            b.gameObject.AddComponent<AB1.RandomButton_DC_AB>().totalButtons = n;
            return b;
        }).ToArray();
        g.betChipsController = g.gameObject.AddChild<AB1.BetChipController_DC_AB>("betChipsController");
        g.betChipsController.betChips = Chips<AB1.BetChip_DC_AB>(g.betChipsController.gameObject, (c, v) => c.chipValue = v);
        g.scoreCard = g.gameObject.AddChild<AB1.ScoreCard_DC_AB>("scoreCard");
        g.scoreCard.slots = Slots(g.scoreCard.gameObject, 10);
    }

    static void BuildABC()
    {
        var g = GameScene<ABC1.GameAB>("GameABC");
        g.gameObject.SetActive(true);
        // the card numbers "1".."13": the drawn card's spot glows (HighlightWonNumber finds it by name)
        var cards = g.gameObject.AddChild<RectTransform>("Cards").gameObject;
        for (int n = 1; n <= 13; n++) cards.AddChild<ABC1.GroupButtonAB>(n.ToString()).connectButtons = new[] { n.ToString() };
        g.betChipsController = g.gameObject.AddChild<ABC1.BetChipContainer_AB>("betChipsController");
        g.betChipsController.betChips = Chips<ABC1.BetChipAB>(g.betChipsController.gameObject, (c, v) => c.chips = v);
        g.gamePlayHis = Slots(g.gameObject, 10);
        g.spadeSprites = Art("spade", 13);
        g.heartSprites = Art("heart", 13);
        g.clubSprites = Art("club", 13);
        g.diamondSprites = Art("diamond", 13);
        g.powerSpinImg = Art("bonus", 10);
        g.infoPanelType = GameUtil.InfoPanelType.COMMON;
    }

    static void BuildABC_C()
    {
        var g = GameScene<ABC_C.GameAB>("GameABC_C");
        g.gameObject.SetActive(true);
        g.gameObject.AddComponent<ABC1.AudioManager_AB>();
        var seats = g.gameObject.AddChild<RectTransform>("Cards").gameObject;
        g.betButtons = Enumerable.Range(1, 13).Select(n => seats.AddChild<ABC_C.BetButtonAB>(n.ToString())).ToList();
        var chips = g.gameObject.AddChild<RectTransform>("Chips").gameObject;
        g.selectedChip = ChipValues.Select(v =>
        {
            var c = chips.AddChild<ABC_C.BetChipAB>("Chip" + v);
            c.chips = v;
            return c.gameObject;
        }).ToArray();
        g.infoPanel = g.gameObject.AddChild<ABC_C.InfoPanelAB>("infoPanel").gameObject;
        g.scoreCard = g.gameObject.AddChild<ABC_C.ScoreCardAB>("scoreCard");
        g.scoreCard.gamePlayHis = Slots(g.scoreCard.gameObject, 10);
        g.scoreCard.houseCardHis = Enumerable.Range(0, 10).Select(i => g.scoreCard.gameObject.AddChild<Image>("House" + i)).ToArray();
        g.spadeSprites = Art("spade", 13);
        g.heartSprites = Art("heart", 13);
        g.clubSprites = Art("club", 13);
        g.diamondSprites = Art("diamond", 13);
        g.powerSpinImg = Art("bonus", 10);
    }
}
