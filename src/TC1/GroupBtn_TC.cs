using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TC1
{
    /// <summary>
    /// A row or column button of the double board or of the triple tab shown. Line 3 as a row
    /// covers "30".."39" (or "430".."439" on tab 4), as a column "03".."93", as
    /// GameTC.SendBetArrayRequest counts them. A right click takes this button's newest group bet
    /// back; while the pointer is over it, the line's stake shows on GameTC's total popup.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class GroupBtn_TC : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Section { DOUBLE, TRIPLE }

        private GameTC gameS { get { return GetComponentInParent<GameTC>(); } }

        public Section section;
        public bool row;
        /// <summary>
        /// The line's digit, passed on as the group name; the object is not named after it, so
        /// it cannot shadow the single seat of that digit in GameObject.Find.
        /// </summary>
        public int line;
        /// <summary>
        /// Seats and chip of each group bet placed from here, newest last.
        /// </summary>
        private List<Dictionary<string, int>> undoBets = new List<Dictionary<string, int>>();
        /// <summary>
        /// The button under the pointer, whose line the info popup shows.
        /// </summary>
        private static GroupBtn_TC hovered;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private int tab { get { return section == Section.TRIPLE ? gameS.tripleTabManager.currentTab : 0; } }

        private List<string> Seats(int t)
        {
            List<string> seats = new List<string>();
            for (int i = 0; i < 10; i++)
            {
                int n = row ? line * 10 + i : i * 10 + line;
                seats.Add(section == Section.DOUBLE ? n.ToString("D2") : (t * 100 + n).ToString("D3"));
            }
            return seats;
        }

        private int Total(List<string> seats)
        {
            return seats.Sum(seat => gameS.seatBetDict.ContainsKey(seat) ? gameS.seatBetDict[seat] : 0);
        }

        /// <summary>
        /// The bet is recorded for undo only when the line's stake grew, i.e. the game took it.
        /// A line found empty drops the bets recorded in earlier rounds.
        /// </summary>
        private void OnClick()
        {
            gameS.PlayMusic(GameUtil.Music.BUTTON);
            int chip = gameS.betChipsController.curSelectedChip;
            List<string> seats = Seats(tab);
            int before = Total(seats);
            if (before == 0)
                undoBets.Clear();
            gameS.SendBetArrayRequest(section, row, tab, line.ToString(), gameS.OnError);
            if (Total(seats) > before)
                undoBets.Add(seats.ToDictionary(seat => seat, seat => chip));
        }

        /// <summary>
        /// Only while every seat still holds the chip, so a seat's own undo cannot be taken twice.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Right || undoBets.Count <= 0)
                return;
            gameS.PlayMusic(GameUtil.Music.UNDO);
            Dictionary<string, int> bets = undoBets.Last();
            undoBets.RemoveAt(undoBets.Count - 1);
            if (bets.Any(bet => !gameS.seatBetDict.ContainsKey(bet.Key) || gameS.seatBetDict[bet.Key] < bet.Value))
                undoBets.Clear();
            else
                gameS.SendUndoGroupBetRequest(bets);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            hovered = this;
            RefreshInfoUI();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            hovered = null;
            GameTC.totalPlayInfoUI.SetActive(false);
            GameTC.totalPlayInfoRUI.SetActive(false);
        }

        /// <summary>
        /// Redraws the popup of the hovered line after its bets changed; with none hovered it does
        /// nothing. Double lines use the left popup, triple lines the right one.
        /// </summary>
        public static void RefreshInfoUI()
        {
            if (hovered == null)
                return;
            GameObject info = hovered.section == Section.DOUBLE ? GameTC.totalPlayInfoUI : GameTC.totalPlayInfoRUI;
            info.SetActive(true);
            info.transform.position = hovered.transform.position;
            info.transform.GetChild(0).GetComponent<Text>().text = hovered.Total(hovered.Seats(hovered.tab)).ToString();
        }
    }
}
