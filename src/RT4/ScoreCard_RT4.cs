/*
 * Writes recent results into a row of history slots. Each slot's first child is a Text holding the
 * number, colored by its membership in the parent GameR4's button-id arrays. The slot's second
 * child is an Image that shows a bonus sprite only when the bonus is above 1. Reset blanks the
 * numbers only.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RT4
{
    public class ScoreCard_RT4 : MonoBehaviour
    {
        public Transform[] gamePlayHis;

        /// <summary>
        /// Looked up from the parent hierarchy on every access rather than cached.
        /// </summary>
        GameR4 gameS { get { return GetComponentInParent<GameR4>(); } }


        public void UpdateGamePlayHistory(int index, string data, int bonus, string time)
        {

            // A result of "37" is displayed, and color-matched, as "00".
            if (data == "37")
            {
                data = "00";
            }
            // The color checks run in order, so the last match wins: yellow for black ids, then
            // red for red ids, then green for "0" and "00".
            for (int i = 0; i < gameS.blackButtonID.Length; i++)
            {
                if (data == gameS.blackButtonID[i])
                {
                    gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.yellow;
                }
            }
            for (int i = 0; i < gameS.redButtonID.Length; i++)
            {
                if (data == gameS.redButtonID[i])
                {
                    gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.red;
                }
            }
            if (data == "0" || data == "00")
            {
                gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.green;
            }

            if (index < gamePlayHis.Length)
            {
                gamePlayHis[index].GetChild(0).GetComponent<Text>().text = data;


            }
            // bonus is a 1-based index into powerSpinImages, so it must be at least 1. A bonus of
            // 1 sets a sprite but keeps the image hidden.
            gamePlayHis[index].GetChild(1).GetComponent<Image>().sprite = gameS.powerSpinImages[bonus - 1];
            gamePlayHis[index].GetChild(1).gameObject.SetActive(bonus > 1);

        }


        /// <summary>
        /// Only the text is cleared; colors and bonus images keep their last values until the slot
        /// is written again.
        /// </summary>
        internal void Reset()
        {
            foreach (var item in gamePlayHis)
            {
                item.GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        }
    }
}
