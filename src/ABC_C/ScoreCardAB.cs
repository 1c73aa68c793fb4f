using UnityEngine;
using UnityEngine.UI;
using Aptitude;

namespace ABC_C
{
    /// <summary>
    /// The result strip, laid out as ABC1's gamePlayHis slots: child 0 the card image (its child 0
    /// the bonus badge), child 1 the side label, child 2 the draw time. houseCardHis shows the
    /// latest house cards, newest first.
    /// </summary>
    public class ScoreCardAB : MonoBehaviour
    {
        private GameAB gameS { get { return GetComponentInParent<GameAB>(); } }

        public Transform[] gamePlayHis;
        public Image[] houseCardHis;

        /// <summary>
        /// A result reads side digit, suit digit, card number, e.g. "1311" is Bahar, club 11, as in
        /// ABC1. Results past the strip are not shown. GameController leaves isBahar unset, so the
        /// side comes from the result itself.
        /// </summary>
        public void UpdateGamePlayHistory(int index, string data, int bonus, string time, bool isBahar)
        {
            if (index >= gamePlayHis.Length)
                return;
            Transform slot = gamePlayHis[index];
            if (data.Length >= 3)
            {
                slot.GetChild(0).GetComponent<Image>().sprite = gameS.cardDealer.CardSprite(int.Parse(data.Substring(1, 1)), int.Parse(data.Substring(2)));
                slot.GetChild(1).GetComponent<Text>().text = data.Substring(0, 1) == "1" ? "B" : "A";
            }
            slot.GetChild(2).GetComponent<Text>().text = time;
            bool showBonus = bonus > 1 && GameController.Instance.playerBonus;
            slot.GetChild(0).GetChild(0).gameObject.SetActive(showBonus);
            // Bonus values are 1-based, so bonus 2 uses powerSpinImg[1].
            if (showBonus)
                slot.GetChild(0).GetChild(0).GetComponent<Image>().sprite = gameS.powerSpinImg[bonus - 1];
        }

        /// <summary>
        /// Moves the earlier house cards one place along and shows the new one first.
        /// </summary>
        public void UpdateHouseCardHistory(string card)
        {
            Sprite next = gameS.cardDealer.CardSprite(int.Parse(card.Substring(0, 1)), int.Parse(card.Substring(1)));
            foreach (Image his in houseCardHis)
            {
                Sprite earlier = his.sprite;
                his.sprite = next;
                next = earlier;
            }
        }

        public void Reset()
        {
            for (int index = 0; index < gamePlayHis.Length; index++)
            {
                UpdateGamePlayHistory(index, string.Empty, 1, string.Empty, false);
                gamePlayHis[index].GetChild(0).GetComponent<Image>().sprite = null;
                gamePlayHis[index].GetChild(1).GetComponent<Text>().text = string.Empty;
            }
        }
    }
}
