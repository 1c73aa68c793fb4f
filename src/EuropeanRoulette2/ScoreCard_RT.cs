/*
 * Writes one past result into a history slot of gamePlayHis: the number's text and colour go in
 * child 0, the time in child 1 and a bonus image in child 2. The red and black number lists come
 * from the parent GameR, which is looked up again on every access to gameS.
 */
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

namespace EuropeanRoulette2
{
    public class ScoreCard_RT : MonoBehaviour
    {

        public Transform[] gamePlayHis;




        GameR gameS { get { return GetComponentInParent<GameR>(); } }
        public void UpdateGamePlayHistory(int index, string data, int bonus, string time)
        {
            // Result 37 is shown as "00".
            if(data == "37")
            {
                data = "00";
            }
            // The colour checks run in order, and a later match overrides an earlier colour, so 0
            // and 00 always end up green.
            for (int i = 0; i<gameS.blackButtonID.Length; i++)
            {
                if(data == gameS.blackButtonID[i])
                {
                    gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.yellow;
                }
            }
            for (int i = 0; i<gameS.redButtonID.Length; i++)
            {
                if(data == gameS.redButtonID[i])
                {
                    gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.red;
                }
            }
            if(data=="0"|| data == "00")
            {
                gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.green;
            }
            if (index < gamePlayHis.Length)
            {
                gamePlayHis[index].GetChild(0).GetComponent<Text>().text = data;
            }
            gamePlayHis[index].GetChild(1).GetComponent<Text>().text = time;
            // bonus picks powerSpinImages[bonus - 1], so it must be at least 1. The image is shown
            // only for a bonus above 1 while the player bonus flag is on.
            gamePlayHis[index].GetChild(2).GetComponent<Image>().sprite = gameS.powerSpinImages[bonus - 1];
            gamePlayHis[index].GetChild(2).gameObject.SetActive(bonus > 1 && GameController.Instance.playerBonus);
        }

        /// <summary>
        /// Blanks the number and time text of every slot; colours and bonus images stay as they
        /// were.
        /// </summary>
        internal void Reset()
        {
            foreach (var item in gamePlayHis)
            {
                item.GetChild(0).GetComponent<Text>().text = string.Empty;
                item.GetChild(1).GetComponent<Text>().text = string.Empty;
            }
        }
    }
}
