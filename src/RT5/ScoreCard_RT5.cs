/*
 * Fills the history slots in gamePlayHis with drawn numbers. Each slot's first child Text shows
 * the number, coloured by the parent GameR5's black and red ID lists. Its second child Image shows
 * a bonus sprite only when bonus is above 1. Reset clears the numbers but leaves colours and
 * images.
 */
using RT5;
using UnityEngine;
using UnityEngine.UI;

namespace RT5
{
    public class ScoreCard_RT5 : MonoBehaviour
    {
        public Transform[] gamePlayHis;

        GameR5 gameS
        {
            get { return GetComponentInParent<GameR5>(); }
        }


        public void UpdateGamePlayHistory(int index, string data, int bonus, string time)
        {
            // "37" is shown as "00". The checks below run in order, so a later match overrides an
            // earlier colour, and green is applied last for "0" and "00".
            if (data == "37")
                data = "00";
            for (int i = 0; i < gameS.blackButtonID.Length; i++)
            {
                if (data == gameS.blackButtonID[i])
                {
                    gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.yellow;
                }
            }

            for (int j = 0; j < gameS.redButtonID.Length; j++)
            {
                if (data == gameS.redButtonID[j])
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

            // bonus must be at least 1, since it indexes powerSpinImages from bonus - 1; for bonus
            // 1 the first sprite is set but the image stays hidden.
            gamePlayHis[index].GetChild(1).GetComponent<Image>().sprite =
                gameS.powerSpinImages[bonus - 1];
            gamePlayHis[index].GetChild(1).gameObject.SetActive(bonus > 1);
        }

        internal void Reset()
        {
            foreach (var item in gamePlayHis)
            {
                item.GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        }
    }
}
