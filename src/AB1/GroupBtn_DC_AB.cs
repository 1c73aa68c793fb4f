using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AB1
{
    /// <summary>
    /// A row or column button of the 10x10 double board, named after its digit: row "3" covers
    /// seats "30".."39", column "3" covers "03".."93", as GameDC_AB.SendBetArrayRequest counts
    /// them. While the pointer is over it, GameDC_AB.totalPlayInfoUI shows the stake on its line.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class GroupBtn_DC_AB : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public enum ButtonStateG { ENABLE, DISABLE }

        private GameDC_AB gameS { get { return GetComponentInParent<GameDC_AB>(); } }

        public bool row;
        /// <summary>
        /// The button under the pointer, whose line the info popup shows.
        /// </summary>
        private static GroupBtn_DC_AB hovered;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                gameS.PlayMusic(GameUtil.Music.BUTTON);
                gameS.SendBetArrayRequest(row, name, gameS.OnError);
            });
        }

        public void UpdateState(ButtonStateG state)
        {
            GetComponent<Button>().interactable = state == ButtonStateG.ENABLE;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            hovered = this;
            RefreshInfoUI();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            hovered = null;
            GameDC_AB.totalPlayInfoUI.SetActive(false);
        }

        /// <summary>
        /// Redraws the popup of the hovered line after its bets changed; with none hovered it does
        /// nothing.
        /// </summary>
        public static void RefreshInfoUI()
        {
            if (hovered == null)
                return;
            int total = 0;
            int n = Convert.ToInt32(hovered.name);
            for (int i = 0; i < 10; i++)
            {
                string seat = (hovered.row ? n * 10 + i : i * 10 + n).ToString("D2");
                if (hovered.gameS.seatBetDict.ContainsKey(seat))
                    total += hovered.gameS.seatBetDict[seat];
            }
            GameDC_AB.totalPlayInfoUI.SetActive(true);
            GameDC_AB.totalPlayInfoUI.transform.position = hovered.transform.position;
            GameDC_AB.totalPlayInfoUI.transform.GetChild(0).GetComponent<Text>().text = total.ToString();
        }
    }
}
